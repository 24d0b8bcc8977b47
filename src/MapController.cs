/*
 * Pans and zooms a map image. Each frame Zoom eases CurrentZoom toward a scroll-driven target and
 * rescales the image's position with it, then Moving applies the MousePosition action's delta;
 * both end in ClampMapPosition so the scaled map stays within its bounds. CurrentZoom, MinZoom and
 * MaxZoom are public and Labels reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
    [SerializeField] private RawImage _mapImage;
    [SerializeField] private float _moveSpeed = 0.5f;
    [SerializeField] private float _zoomSpeed = 3f;
    [SerializeField] private float _smoothness = 0.1f;
    
    private RectTransform _mapRectTransform;
    private Vector2 _startAnchoredPosition;

    public float MinZoom = 1f;
    public float MaxZoom = 5f;
    [HideInInspector] public float CurrentZoom = 1f;
    private float _targetZoom = 1f;

    void Start()
    {
        _mapRectTransform = _mapImage.GetComponent<RectTransform>();
    }

    void Update()
    {
        Zoom();
        Moving();
    }
    
    void Zoom()
    {
        float scrollInput = PlayerInput.GetValue<float>(PlayerActions.Scroll);
        
        // The unzoomed position is refreshed except during a positive scroll on keyboard, where it
        // is held so the map scales about that stored point.
        if (scrollInput <= 0 || PlayerInput.UseDeviceName != "Keyboard")
        {
            _startAnchoredPosition = _mapRectTransform.anchoredPosition / CurrentZoom;
        }

        if (scrollInput != 0)
        {
            // E.g. target 1 with scroll 1 and _zoomSpeed 3 gives 4, and a further scroll is capped
            // at MaxZoom 5.
            _targetZoom = Mathf.Clamp(_targetZoom + scrollInput * _zoomSpeed, MinZoom, MaxZoom);
        }

        CurrentZoom = Mathf.Lerp(CurrentZoom, _targetZoom, _smoothness * Time.deltaTime);

        _mapRectTransform.localScale = new Vector3(CurrentZoom, CurrentZoom, 1);

        _mapRectTransform.anchoredPosition = _startAnchoredPosition * CurrentZoom;

        ClampMapPosition();
    }

    void Moving()
    {
        // The MousePosition action reads the pointer's delta.
        Vector2 mouseDelta = PlayerInput.GetValue<Vector2>(PlayerActions.MousePosition);
        
        // On the press frame the map does not move, avoiding a jump.
        if (Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (Input.GetMouseButton(0) || PlayerInput.UseDeviceName != "Keyboard")
        {
            _mapRectTransform.anchoredPosition += mouseDelta * _moveSpeed;

            ClampMapPosition();
        }
    }

    void ClampMapPosition()
    {
        Vector2 scaledMapSize = _mapRectTransform.rect.size * CurrentZoom;
        Vector2 viewSize = _mapRectTransform.rect.size;

        // Bounds grow with zoom: width 800 at zoom 2 scales to 1600, allowing x in [-400, 400]; at
        // zoom 1 both bounds are 0, centring the map.
        float clampedX = Mathf.Clamp(_mapRectTransform.anchoredPosition.x, (viewSize.x - scaledMapSize.x) / 2, (scaledMapSize.x - viewSize.x) / 2);
        float clampedY = Mathf.Clamp(_mapRectTransform.anchoredPosition.y, (viewSize.y - scaledMapSize.y) / 2, (scaledMapSize.y - viewSize.y) / 2);

        _mapRectTransform.anchoredPosition = new Vector2(clampedX, clampedY);
    }
}
