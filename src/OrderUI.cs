/*
 * Declares two plain classes that group serialized bookmark and text references, and a component
 * that holds one of each; the component's Update does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Bookmarks
{
    [SerializeField] Bookmark _firstLevelBookmark;
    [SerializeField] Bookmark _secondLevelBookmark;
    [SerializeField] Bookmark _thirdLevelBookmark;

}
public class TextParameters
{
    [SerializeField] Bookmarks _bookmark;
    [SerializeField] TextMeshProUGUI _difficultyLevel;
    [SerializeField] TextMeshProUGUI _payNumber;
    [SerializeField] TextMeshProUGUI _klientNumber;
    [SerializeField] TextMeshProUGUI _timeNumber;
}
public class OrderUI : MonoBehaviour
{
    [SerializeField] Bookmarks _bookmark;
    [SerializeField] TextParameters _textParameters;
    
    
    void Update()
    {
        
    }
}
