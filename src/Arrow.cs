/*
 * Points a floating arrow at the nearest remaining delivery mark by walking distance on the
 * NavMesh, follows the player, and counts delivered marks. SettingArrow takes the mark list into
 * the static MarksTransforms, picks a target at once, then starts four per-frame coroutines that
 * share that list and _currentTransform. SearchNearestMark keeps re-measuring the marks one at a
 * time, while RemoveElement drops the current target and re-measures within a single call. Each
 * chosen target is pushed to ArrowOnMark's static fields and to ArrowColorByHeight. MoveToPlayer
 * pauses while ArrowOnMark._isGoToMark is set, letting that component fly the arrow onto the mark.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public class Arrow : MonoBehaviour
{
    [SerializeField] private Transform _player;
    [SerializeField] private Transform _wheelingCompensation;
    [SerializeField] private TextMeshProUGUI _orderCounter;
    [SerializeField] private EndMenu _endMenu;
    [SerializeField] private float _height;
    [SerializeField] private float _speed;
    [SerializeField] private float _cameraZoomFactor;

    /// <summary>
    /// Static, so it is shared by every Arrow; SettingArrow stores the caller's list object itself,
    /// so removals made here show up in whoever else holds that list.
    /// </summary>
    private static List<Transform> MarksTransforms = new List<Transform>();
    
    /// <summary>
    /// The mark the arrow turns toward; Navigation reads it every frame, so it must hold a mark
    /// before the coroutines start.
    /// </summary>
    private static Transform _currentTransform;
    /// <summary>
    /// Best candidate found so far in the running search; copied into _currentTransform only once a
    /// full sweep ends.
    /// </summary>
    private Transform _preferTransform;
    /// <summary>
    /// Handle of the distance measurement in flight; null lets SearchNearestMark go on to the next
    /// mark.
    /// </summary>
    private Coroutine _calculatingDistanceCoroutine;

    private static int _lastStartMarkID;
    /// <summary>
    /// Shortest path length seen in the current sweep, reset to float.MaxValue at the start of each
    /// sweep.
    /// </summary>
    private float _minDistance;
    /// <summary>
    /// _lastPositionCount is the count last shown and _startPositionCount the total at setup, so
    /// the counter text is rebuilt only when the number of marks changes.
    /// </summary>
    private int _lastPositionCount;
    private int _startPositionCount;

    public void SettingArrow(List<Transform> loadMarksTransforms)
    {
        MarksTransforms = loadMarksTransforms;
        OrderDetails _ = new OrderDetails();
        _orderCounter.text = "0/" + MarksTransforms.Count.ToString();
        _lastPositionCount = MarksTransforms.Count;
        _startPositionCount = MarksTransforms.Count;
        // A random mark gives _currentTransform a value before the search on the next line
        // replaces it with the nearest one.
        _currentTransform = MarksTransforms[Random.Range(0, MarksTransforms.Count)];
        MomentarySearchNearestMark();
        StartArrowCoroutines();
    }
            
    public void StartArrowCoroutines()
    {
        // A repeated SettingArrow restarts the coroutines instead of running a second set.
        StopAllCoroutines();
        StartCoroutine(ChangeOrderText());
        StartCoroutine(MoveToPlayer());
        StartCoroutine(Navigation());
        StartCoroutine(SearchNearestMark());
    }
                    
    private IEnumerator ChangeOrderText()
    {
        while (true)
        {
            if (_orderCounter != null && MarksTransforms.Count != _lastPositionCount) 
            {
                // Shows delivered out of total: with 5 marks at setup and 3 left, the text becomes
                // 2/5.
                _orderCounter.text = (_startPositionCount - MarksTransforms.Count).ToString() + "/" + _startPositionCount.ToString();
                _lastPositionCount = MarksTransforms.Count;
            } 
            yield return null;
        }
    }
                                    
    private IEnumerator MoveToPlayer() //следует за игроком
    {
        while (true)
        {
            if (!ArrowOnMark._isGoToMark) 
            {
                // Height follows the player plus _height, lowered by the compensation object's
                // local y scaled by _cameraZoomFactor: player y 2, _height 3, local y 1 and factor
                // 0.5 give 4.5.
                float positionHeight = _player.position.y + _height - _wheelingCompensation.localPosition.y * _cameraZoomFactor;
                Vector3 positionPoint = new Vector3(_player.position.x, positionHeight, _player.position.z);
                // Lerp covers a fixed fraction of the gap each frame, _speed times deltaTime, e.g.
                // 5 × 0.02 = 10%, so the arrow eases toward the player instead of snapping.
                transform.position = Vector3.Lerp(transform.position, positionPoint, _speed * Time.deltaTime);
            } 
            yield return null;
        }
    }
                                                
    private IEnumerator Navigation() //поворот стрелки в сторону цели
    {
        while (true)
        {
            Vector3 direction = _currentTransform.position - transform.position;
            // Dropping the vertical part makes the arrow turn only in the horizontal plane,
            // whatever the height difference.
            direction.y = 0;
            if (direction != Vector3.zero)
            {          
                Quaternion lookAtRotation = Quaternion.LookRotation(direction);            
                Quaternion targetRotation = Quaternion.Slerp(transform.rotation, lookAtRotation, Time.deltaTime * 5f);              
                // Only the yaw of the slerp is kept; pitch stays as it is and roll is forced to 0.
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y, 0);
            }
            yield return null;
        }
    }
        
    private IEnumerator SearchNearestMark()
    {
        while (true)
        {
            // With every mark delivered, the counter's parent UI is removed and the win menu
            // shown.
            if (MarksTransforms.Count == 0)
            {
                Destroy(_orderCounter.transform.parent.gameObject);
                _endMenu.ChangeToWinMenu();
                _endMenu.ActivateEndMenu();
                StopAllCoroutines();
            } 
            _minDistance = float.MaxValue; // сбросим дистанцию перед учетом всех марок
            for(int i = 0; i < MarksTransforms.Count; i++) //учет всех марок, той что самая приемлемая будет записана в _currentTransform
            {
                if (MarksTransforms[i] == null)
                {
                    // Removing at i shifts the next element into i, so i steps back to measure it.
                    MarksTransforms.RemoveAt(i--);
                }
                else
                {
                    // One measurement at a time: the inner loop waits frame by frame until
                    // CalculatingDistance clears the handle, so only one of them writes
                    // _minDistance and _preferTransform at a time.
                    _calculatingDistanceCoroutine = StartCoroutine(CalculatingDistance(_player.position, MarksTransforms[i]));
                    while (_calculatingDistanceCoroutine != null)
                    {
                        yield return null;
                    }
                }
            }
            _currentTransform = _preferTransform; // после всех рассчетов дистанций получим предпочтительную марку
            // Publishes the target to ArrowOnMark and ArrowColorByHeight, which read these values
            // every frame.
            ArrowOnMark.CurrentMarkPosition = _currentTransform.position;
            ArrowOnMark.CurrentMarkRenderer = _currentTransform.GetComponent<Renderer>();
            GetComponent<ArrowColorByHeight>().TargetMark = _currentTransform;
            yield return null;
        }
    }
       
    /// <summary>
    /// Sums the NavMesh path length from the player to a mark, one corner segment per frame, so a
    /// path of 4 corners takes 3 frames. Both ends are first snapped onto the NavMesh within 10000
    /// units. The strict &gt; comparison means that on a tie the mark measured first stays
    /// preferred.
    /// </summary>
    private IEnumerator CalculatingDistance(Vector3 startPosition, Transform markTransform)
    {
        NavMeshPath path = new NavMeshPath();
        bool startPositionIsValid = NavMesh.SamplePosition(startPosition, out NavMeshHit startHit, 10000f, NavMesh.AllAreas);
        bool movePositionIsValid = NavMesh.SamplePosition(markTransform.position, out NavMeshHit endHit, 10000f, NavMesh.AllAreas);
        float distance = 0f;
        if (startPositionIsValid && movePositionIsValid && NavMesh.CalculatePath(startHit.position, endHit.position, NavMesh.AllAreas, path))
        {
            for (int i = 1; i < path.corners.Length; i++) // проходимся по всем точкам из NavMeshPath
            {
                distance += Vector3.Distance(path.corners[i - 1], path.corners[i]); // рассчитываем длину пути
                yield return null;
            }
        }
        if (_minDistance > distance)
        {
            _minDistance = distance;
            _preferTransform = markTransform;
        }
        // Clearing the handle is what releases the waiting loop in SearchNearestMark.
        _calculatingDistanceCoroutine = null;
    }
            
    /// <summary>
    /// The same nearest-mark search as SearchNearestMark but finished in one call, so a new target
    /// is ready right after setup or a delivery.
    /// </summary>
    private void MomentarySearchNearestMark()
    {
        // A distance that SearchNearestMark is still measuring belongs to the list before this
        // search: it is stopped and its field cleared, so that search goes on.
        if (_calculatingDistanceCoroutine != null)
        {
            StopCoroutine(_calculatingDistanceCoroutine);
            _calculatingDistanceCoroutine = null;
        }
        _minDistance = float.MaxValue;
        for(int i = 0; i < MarksTransforms.Count; i++)
        {
            if (MarksTransforms[i] == null)
            {
                MarksTransforms.RemoveAt(i--);
            }
            else
            {
                MomentaryCalculatingDistance(_player.position, MarksTransforms[i]);
            }
        }
        _currentTransform = _preferTransform; // после всех рассчетов дистанций получим предпочтительную марку
        ArrowOnMark.CurrentMarkPosition = _currentTransform.position;
        ArrowOnMark.CurrentMarkRenderer = _currentTransform.GetComponent<Renderer>();
        GetComponent<ArrowColorByHeight>().TargetMark = _currentTransform;
    }
        
    /// <summary>
    /// Frame-free twin of CalculatingDistance: the same NavMesh sampling, path summation and strict
    /// comparison, all within one call.
    /// </summary>
    private void MomentaryCalculatingDistance(Vector3 startPosition, Transform markTransform)
    {
        NavMeshPath path = new NavMeshPath();
        bool startPositionIsValid = NavMesh.SamplePosition(startPosition, out NavMeshHit startHit, 10000f, NavMesh.AllAreas);
        bool movePositionIsValid = NavMesh.SamplePosition(markTransform.position, out NavMeshHit endHit, 10000f, NavMesh.AllAreas);
        float distance = 0f;
        if (startPositionIsValid && movePositionIsValid && NavMesh.CalculatePath(startHit.position, endHit.position, NavMesh.AllAreas, path))
        {
            for (int i = 1; i < path.corners.Length; i++) // проходимся по всем точкам из NavMeshPath
            {
                distance += Vector3.Distance(path.corners[i - 1], path.corners[i]); // рассчитываем длину пути
            }
        }
        if (_minDistance > distance)
        {
            _minDistance = distance;
            _preferTransform = markTransform;
        }
        _calculatingDistanceCoroutine = null;
    }          
        
    /// <summary>
    /// Removes _currentTransform from the shared list and immediately retargets to the nearest
    /// remaining mark; elementID is only stored in the static _lastStartMarkID.
    /// </summary>
    public void RemoveElement(int elementID)
    {
        _lastStartMarkID = elementID;
        MarksTransforms.Remove(_currentTransform);
        MomentarySearchNearestMark();
    }
}
