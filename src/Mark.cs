/*
 * A delivery point that reacts to trigger entries. When the player enters, the mark counts once,
 * is removed from the minimap and from Arrow's target list, plays a sound and the UI animation,
 * then deactivates. When the arrow enters, the arrow is hidden and the mark tinted, which
 * ArrowOnMark.GoBack later undoes.
 */
using FMODUnity;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;

public class Mark : MonoBehaviour
{
    [SerializeField] private Color _setMarkColor;
    public TextMeshProUGUI Text;
    public Animator UiAnimator;
    [HideInInspector] public int AddTime;
    [HideInInspector] public Arrow arrow;

    private Timer _timer;
    private MiniMap _miniMap;
    private Renderer _renderer;
    private Renderer _arrowRenderer;
    private bool _isReached;

    private void Awake()
    {
        _timer = FindFirstObjectByType<Timer>();
        _miniMap = FindFirstObjectByType<MiniMap>();
        _renderer = GetComponent<Renderer>();
        // Needs an Arrow in the scene with a Renderer on the same object.
        _arrowRenderer = FindFirstObjectByType<Arrow>().GetComponent<Renderer>();
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckPlayer(other);
        CheckArrow(other);
    }

    private void CheckPlayer(Collider other)
    {
        if (other.tag == "Player" && !_isReached)
        {
            // _isReached guards against repeat trigger entries before deactivation, so one mark
            // never counts twice.
            _isReached = true;
            _miniMap.RemoveMark(transform.position);
            _arrowRenderer.enabled = true;
            // RemoveElement drops the arrow's current target and retargets at once.
            arrow.RemoveElement(GetInstanceID());
            UiAnimator.SetTrigger("Order completed");
            RuntimeManager.PlayOneShot("event:/Map/Money");
            gameObject.SetActive(false);
        }
    }

    private void CheckArrow(Collider other)
    {
        if (other.CompareTag("Arrow"))
        {
            _arrowRenderer.enabled = false;
            _renderer.material.SetColor("_BaseColor", _setMarkColor);
        }
    }
}
