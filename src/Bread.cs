/*
 * Makes a collectible bread that bobs and spins from Start and, once StartAction is called, runs
 * away from the player across the NavMesh. One coroutine waits until the player is within
 * detectDistance. It then scores five directions fanned around the away-from-player direction by
 * NavMesh path length and stores the winner in _lastDirection. A second coroutine steers the agent
 * six units along that direction every frame. Touching the player heals the Timer, spawns an
 * effect, plays a sound and destroys the bread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Bread : MonoBehaviour
{
    [SerializeField] private NavMeshAgent _navmeshagent;
    [SerializeField] private float _changeDirectionSpeed;
    [SerializeField] private float detectDistance = 20f;
    [SerializeField] private GameObject _breadBoomPrefab;
    
    [Space(10)]
    [Header("Animation")]
    [SerializeField] private float _upDownFrequency = 1f;
    [SerializeField] private float _rotationSpeed = 1f;

    private Transform _player;
    private Vector3 _lastDirection;
    private bool _isThinking;
    private Timer _timer;
    /// <summary>
    /// OnTriggerEnter can fire again for other colliders before Destroy takes effect at the end of
    /// the frame, and this flag keeps the pickup to one heal.
    /// </summary>
    private bool _isOnTrigger;

    void Start()
    {
        _player = FindFirstObjectByType<BikeController>().transform;
        _timer = FindAnyObjectByType<Timer>();
        
        // Bobbing starts at once, but fleeing waits for StartAction.
        StartCoroutine(UpDownAnimation());
    }

    public void StartAction()
    {
        // Each call starts a new pair of endless loops, and they run until the object is
        // destroyed.
        StartCoroutine(EscapeThinkRoutine());
        StartCoroutine(UpdateCoroutine());
    }

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            yield return null;
            
            // Until the first search finishes, _lastDirection is zero and the agent keeps whatever
            // destination it had.
            if (_lastDirection == Vector3.zero) continue;
            
            // The target is 6 units along the chosen direction, snapped to the NavMesh within 2
            // units; for example, a bread at the origin heading along +x samples (6, 0, 0). If
            // nothing is found, the old destination stays.
            if(NavMesh.SamplePosition(transform.position + _lastDirection * 6f, out var hit, 2f, NavMesh.AllAreas))
            {
                _navmeshagent.SetDestination(hit.position);
            }
        }
    }

    IEnumerator EscapeThinkRoutine()
    {
        while (true)
        {
            if (_isThinking)
            {
                yield return null;
                continue;
            }

            float distanceToPlayer = Vector3.Distance(transform.position, _player.position);

            if (distanceToPlayer > detectDistance)
            {
                yield return null;
                continue;
            }

            _isThinking = true;

            Vector3 directionFromPlayer = (transform.position - _player.position).normalized;
            // The loop waits for the whole search, which costs at least one frame per path
            // segment, before checking distance again.
            yield return StartCoroutine(FindBestEscapeDirectionCoroutine(directionFromPlayer));

            _isThinking = false;
            yield return null;
        }
    }

    IEnumerator FindBestEscapeDirectionCoroutine(Vector3 baseDir)
    {
        int checks = 5; 
        float angleStep = 35f;
        float checkDistance = 10f;

        // If no candidate yields a path longer than zero, the plain away-from-player direction is
        // kept.
        Vector3 bestDir = baseDir;
        float bestLength = 0f;

        // With checks = 5, integer division gives i from -2 to 2, so candidates lie at -70, -35,
        // 0, 35 and 70 degrees about the vertical axis.
        for (int i = -checks / 2; i <= checks / 2; i ++)
        {
            Vector3 dir = Quaternion.Euler(0, i * angleStep, 0) * baseDir;

            // Each candidate is probed 10 units out and snapped to the NavMesh within 2 units;
            // candidates off the mesh or without a path are skipped.
            if (NavMesh.SamplePosition(transform.position + dir * checkDistance, out var hit, 2f, NavMesh.AllAreas))
            {
                NavMeshPath path = new NavMeshPath();
                if (_navmeshagent.CalculatePath(hit.position, path))
                {
                    float length = 0f;
                    // Coroutines cannot return values, so the length arrives through the callback
                    // once the child coroutine finishes.
                    yield return StartCoroutine(GetPathLengthCoroutine(path, l => length = l));

                    if (length > bestLength)
                    {
                        bestLength = length;
                        bestDir = dir;
                    }
                }
            }
        }

        _lastDirection = bestDir;
    }

    IEnumerator GetPathLengthCoroutine(NavMeshPath path, Action<float> result)
    {
        var length = 0f;
        // With fewer than two corners there is no segment to measure, so the length is zero.
        if (path.corners.Length < 2)
        {
            result(0f);
            yield break;
        }
        
        for(int i = 1; i < path.corners.Length; i ++)
        {
            length += Vector3.Distance(path.corners[i-1], path.corners[i]);
            // Yielding after each segment spreads the sum over frames, so a path with n corners
            // takes n-1 frames.
            yield return null;
        }

        result(length);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isOnTrigger) return;
        
        if (other.CompareTag("Player"))
        {
            _isOnTrigger = true;
            _timer.Healing(20);
            
            // The effect spawns at the first child, the bobbing graphic, rather than at the root.
            Instantiate(_breadBoomPrefab, transform.GetChild(0).position, Quaternion.identity);
            RuntimeManager.PlayOneShot("event:/Map/Eat Bread");
            
            Destroy(gameObject);
        }
    }

    IEnumerator UpDownAnimation()
    {
        var graphic = transform.GetChild(0);
        // The bob is 0.3 units either way around the local position captured here, so the graphic
        // moves with the bread.
        var startPos = graphic.localPosition;
        
        while (true)
        {
            // The sine gives a ±0.3 offset; a frequency of 1 makes one full cycle about every 6.28
            // seconds.
            var newSin = Mathf.Sin(Time.time * _upDownFrequency) * 0.3f;
            graphic.localPosition = startPos + new Vector3(0, newSin, 0);
            // _rotationSpeed is in degrees per second, scaled by the frame time.
            graphic.Rotate(Vector3.up, _rotationSpeed * Time.deltaTime);
            yield return null;
        }
    }
}

/// <summary>
/// Holds one grid cell's candidate spawn points; BreadSpawn fills these in CreateGrid and removes
/// each point it uses.
/// </summary>
[Serializable]
public class BreadTile
{
    public List<Vector3> BreadPositions;
}
