using UnityEngine;

public class BoxOption : MonoBehaviour
{
    public int Index;
    
    [SerializeField] private OutlineAnimation outlineAnimation;
    private bool _isChosen;
    
    private void Update()
    {
        // Outline turns off once another option becomes current; _isChosen keeps Off from repeating
        // every frame.
        if (SortingBoxes.CurrentBoxOption != this && _isChosen)
        {
            _isChosen = false;
            outlineAnimation.Off();
        }
    }

    public void Choice()
    {
        // Choice does not set the current option; Update relies on SortingBoxes tracking it.
        outlineAnimation.On();
        _isChosen = true;
    }
}
