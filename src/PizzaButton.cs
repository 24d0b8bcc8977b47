/*
 * Slides this element toward _selectTargetPosition while the shared UICursor points at its button,
 * and otherwise back to the local position recorded in Start, at _speed units per second.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PizzaButton : MonoBehaviour
{
    [SerializeField] private UICursor _uiCursor;
    [SerializeField] private Button _button;
    [SerializeField] private Vector3 _selectTargetPosition;
    [SerializeField] private float _speed;
    [SerializeField] private Transform _soundPosition;
    private Vector3 _defaultPosition;
    private bool _isPointed;

    void Start()
    {
        _defaultPosition = transform.localPosition;
    }

    void Update()
    {
        if (_button == _uiCursor.CurrentPointedButton)
        {
            // _isPointed is still false only on the first frame of pointing, so the FMOD sound
            // plays once per hover, at a random pitch from 1 to 2 and positioned at
            // _soundPosition.
            if (!_isPointed)
            {
                EventInstance sound = RuntimeManager.CreateInstance("event:/Cafe/Node");
                sound.set3DAttributes(_soundPosition.To3DAttributes());
                sound.setPitch(Random.Range(1f, 2f));
                sound.start();
                sound.release();
            }
            _isPointed = true;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _selectTargetPosition,
            _speed * Time.deltaTime);
        }
        else
        {
            _isPointed = false;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _defaultPosition, _speed * Time.deltaTime);
        }
    }

    public void DeleteCurrentPointedButton()
    {
        // Clearing the cursor's pointed button sends this element, and any other watching that
        // cursor, back to rest.
        _uiCursor.CurrentPointedButton = null;
    }
}
