using UnityEngine;

public class BoxOption : MonoBehaviour
{
    public int Index;
    
    [SerializeField] private OutlineAnimation outlineAnimation;
    private bool _flag;
    
    private void Update()
    {
        // Outline turns off once another option becomes current; the flag keeps Off from repeating
        // every frame.
        if (SortingBoxes.CurrentBoxOption != this && _flag)
        {
            _flag = false;
            outlineAnimation.Off();
        }
    }

    public void Choice()
    {
        // Choice does not set the current option; Update relies on SortingBoxes tracking it.
        outlineAnimation.On();
        _flag = true;
    }
}
