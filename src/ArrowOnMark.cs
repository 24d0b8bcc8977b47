/*
 * Moves the arrow onto its current mark when the player is close and the mark is in plain view,
 * and returns it to normal otherwise. Each frame GoToMark picks Go or GoBack; the static
 * _isGoToMark they set tells Arrow.MoveToPlayer to stop following the player, and the static
 * CurrentMarkPosition and CurrentMarkRenderer are filled in by Arrow. Move bobs the arrow above
 * the mark, and StopMove undoes its scaling and stops it.
 */
using System.Collections;
using UnityEngine;

public class ArrowOnMark : MonoBehaviour
{
    [SerializeField] private Transform _playerTransform;
    [SerializeField] private Camera _mainCamera;
    [SerializeField] private float _minVisibleDistance = 30f;
    [SerializeField] private LayerMask _obstacleMask;

    /// <summary>
    /// Shared with Arrow: true while this component owns the arrow's position.
    /// </summary>
    public static bool _isGoToMark;
    private Quaternion _defaultRotation;
    private Vector3 _defaultScale;
    private Vector3 _scaleOnMark;

    public static Vector3 CurrentMarkPosition;
    public static Renderer CurrentMarkRenderer;
    private Coroutine _coroutineLink;
    private Renderer _renderer;

    private void Awake()
    {
        _defaultRotation = transform.rotation;
        _defaultScale = transform.localScale;
        // Size used on a mark: twice the starting scale.
        _scaleOnMark = _defaultScale * 2;
        _renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        GoToMark();
    }

    private void GoToMark()
    {
        if (Vector3.Distance(_playerTransform.position, CurrentMarkPosition) <= _minVisibleDistance && IsMarkVisible()) // если менее 30 метров то стрелка перемещается на место
        {
            Go();
        }
        else // если больше то возвращается к исходным параметрам
        {
            GoBack();
        }
    }
    
    private void Go()
    {
        _isGoToMark = true;
        float speed = 45f;
        transform.position = Vector3.MoveTowards(transform.position, CurrentMarkPosition, speed * Time.deltaTime);
    }
    
    private void GoBack()
    {
        _isGoToMark = false;
        // Keeps the current yaw, returns pitch to its starting value and zeroes roll.
        transform.rotation = Quaternion.Euler(_defaultRotation.eulerAngles.x, transform.eulerAngles.y, 0f);
        if (!_renderer.enabled)
        {
            // Mark.CheckArrow hides the arrow's renderer when the arrow reaches a mark; this shows
            // it again.
            _renderer.enabled = true;
        }
        // Undoes the tint Mark.CheckArrow applied; this runs every frame the arrow is away from
        // the mark.
        CurrentMarkRenderer.material.SetColor("_BaseColor", Color.white);
        StopMove();
    }

    private void MoveUpAndDown()
    {
        if(transform.localScale != _scaleOnMark && _coroutineLink == null)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, _scaleOnMark, 100f * Time.deltaTime);
            return;
        }
        // The bob starts only once the arrow sits exactly above the mark in x and z and no bob is
        // running.
        if (transform.position.x == CurrentMarkPosition.x && transform.position.z == CurrentMarkPosition.z && _coroutineLink == null)
        {
            _coroutineLink = StartCoroutine(Move());
            return;
        }
    }

    private IEnumerator Move()
    {
        // Bobs between 1.5 and 2.5 units above the mark.
        Vector3 downPosition = CurrentMarkPosition + Vector3.up * 1.5f;
        Vector3 upPosition = CurrentMarkPosition + Vector3.up * 2.5f;
        Vector3 targetPoint = upPosition;
        float speed = 3f;
        float scaleModifier = 30f;
        while (true)
        {
            float distance = Vector3.Distance(transform.position, targetPoint);
            // Going up, speed is Lerp(0.3, 3, distance) with distance clamped to 0..1: half a unit
            // away it is 1.65, easing the arrow into the top; going down it is a flat 3.
            float dynamicSpeed = (targetPoint == upPosition) ? Mathf.Lerp(0.3f, speed, distance) : speed; // Вычисляем динамическую скорость
            transform.position = Vector3.MoveTowards(transform.position, targetPoint, dynamicSpeed * Time.deltaTime);

            // Z scale eases toward its on-mark value going up and toward 30 less going down,
            // squashing the arrow on the way down.
            float targetScaleZ = (targetPoint == upPosition) ? _scaleOnMark.z : _scaleOnMark.z - scaleModifier;
            float scaleZ = Mathf.Lerp(transform.localScale.z, targetScaleZ, 5f * Time.deltaTime);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, scaleZ);

            // Проверяем, достигла ли стрела цели
            if (Mathf.Abs(distance) < 0.01f) // Так как мы теперь динамически меняем скорость, не используем выражение 0.0f
            {
                // Within 0.01 of the target, the target swaps to the other end.
                targetPoint = (targetPoint == upPosition) ? downPosition : upPosition;
            }

            yield return null;
        }
    }

    private void StopMove()
    {
        if (transform.localScale != _defaultScale)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, _defaultScale, 100f * Time.deltaTime);
        }
        if (_coroutineLink != null)
        {
            StopCoroutine(_coroutineLink);
            _coroutineLink = null;
        }
    }

    bool IsMarkVisible()
    {
        // Renderer.isVisible is true if any camera renders the mark, so the raycast below adds a
        // line-of-sight check from the main camera.
        if (!CurrentMarkRenderer.isVisible)
            return false;

        if (!IsPointVisible(CurrentMarkPosition))
            return false;

        return true;
    }

    bool IsPointVisible(Vector3 worldPos)
    {
        Vector3 origin = _mainCamera.transform.position;
        Vector3 direction = (worldPos - origin).normalized;
        float distance = Vector3.Distance(origin, worldPos);

        if (Physics.Raycast(origin, direction, out RaycastHit hit, distance, _obstacleMask))
        {
            // Visible only if the first hit on _obstacleMask is the mark itself; a miss also
            // counts as hidden, so the mark needs a collider on a layer in that mask.
            return hit.transform.GetComponent<Renderer>() == CurrentMarkRenderer;
        }

        return false;
    }
}
