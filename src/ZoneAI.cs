/*
 * Drives one mob placed by a mob zone. Initialization snaps it to the NavMesh; start mobs stay at
 * the spawn point with some objects hidden, and other mobs are buried one agent height below
 * ground. A per-frame coroutine raises the mob and enables its agent while the player is in the
 * zone, then lowers it again once the player has left and the mob is back home. The two coroutine
 * fields also act as flags that stop each step from restarting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;

public class ZoneAI : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _animationModel; 
    [SerializeField]
    private Hole _hole;
    [SerializeField]
    private float _holePitch;
    [SerializeField]
    private List<GameObject> _shutdownObjects;
    [SerializeField]
    private bool _isMoveMushroom;
    [SerializeField]
    private float _heightMovementUpSpeed;
    [SerializeField]
    private float _heightMovementDownSpeed;

    [HideInInspector]
    public bool IsStartMob;
    [HideInInspector]
    public MobZone mobZone;

    private Transform _player;
    private Vector3 _spawnPosition;
    private Vector3 _startAnimatorModelLocalPosition;
    private NavMeshAgent _navMeshAgent;
    private Coroutine _activationCoroutine;
    private Coroutine _deactivationCoroutine;

    /// <summary>
    /// Expects the mob to be parented already. The spawn point is the nearest NavMesh point within
    /// 100 units, or the raw position if none is found.
    /// </summary>
    public void Initialization(Vector3 position)
    {
        if (_animationModel != null)
        {
            _startAnimatorModelLocalPosition = _animationModel.localPosition;
        }
        
        if (transform.parent.name == "Start Mobs")
        {
            IsStartMob = true;
        }
        _navMeshAgent = GetComponent<NavMeshAgent>();
        _player = MobZone.Player;
        _hole.Mob = this;
        _hole.Pitch = _holePitch;

        if (NavMesh.SamplePosition(position, out NavMeshHit hit, 100f, NavMesh.AllAreas))
        {
            _spawnPosition = hit.position;
        }
        else
        {
            _spawnPosition = position;
        }

        if (IsStartMob)
        {
            _hole.gameObject.SetActive(true);
            transform.position = _spawnPosition;
            Shutdown();
        }
        else
        {
            // Example: ground at y 0 and an agent height of 2 place the mob at y -2.
            Physics.Raycast(_spawnPosition, Vector3.down, out RaycastHit hitInfo);
            transform.position = hitInfo.point + Vector3.down * _navMeshAgent.height;
        }

        // With movement off and both height speeds at 0, the coroutine never starts, so the mob
        // never reacts.
        if (_isMoveMushroom || _heightMovementDownSpeed != 0 || _heightMovementUpSpeed != 0)
        {
            StartCoroutine(UpdateMethods());
        }
    }

    private IEnumerator UpdateMethods()
    {
        while (true)
        {
            if (_isMoveMushroom)
            {
                Move();
            }

            Activation();
            Deactivation();

            yield return null;
        }
    }

    private void Move()
    {
        if (_navMeshAgent.enabled)
        {
            if (_animator != null)
            {
                _animator.SetBool("Move", true);
            }
           
            _navMeshAgent.destination = mobZone.PlayerInZone ? _player.position : _spawnPosition;
        }
        else
        {
            if (_animator != null)
            {
                _animator.SetBool("Move", false);
            }
        }
    }

    private void Activation()
    {
        // Fires once per entry. A running descent is stopped so that the mob rises from wherever
        // it currently is.
        if (mobZone.PlayerInZone && !_navMeshAgent.enabled && _activationCoroutine == null)
        {   
            if (_animationModel != null)
            {
                _animationModel.localPosition = _startAnimatorModelLocalPosition;
            }
            if (_deactivationCoroutine != null)
            {
                StopCoroutine(_deactivationCoroutine);
                _deactivationCoroutine = null; 
            }

            _hole.gameObject.SetActive(true);
            _hole.AppearanceHole();
            if (IsStartMob)
            {
                Inclusion();
            }
            // The agent is enabled only on arrival, so during the rise Move only clears the Move
            // flag.
            _activationCoroutine = StartCoroutine(HeightMovement(_spawnPosition, _heightMovementUpSpeed, () =>
            {
                _navMeshAgent.enabled = true;
            }));
        }
    }

    private void Deactivation()
    {
        // Example: with stoppingDistance 0.5, the mob must be within 0.7 units of its spawn point.
        if (!mobZone.PlayerInZone &&
            Vector3.Distance(transform.position, _spawnPosition) <= _navMeshAgent.stoppingDistance + 0.2f
            && _deactivationCoroutine == null)
        {
            if (_animator != null)
            {
                _animator.SetBool("Move", false);
            }
            if (IsStartMob)
            {
                // Start mobs sink a quarter of the agent height and then hide their objects; other
                // mobs sink the full height.
                BecomingDecoration(_navMeshAgent.height * 0.25f, () =>
                    {
                        Shutdown();
                    });
            }
            else
            {
                BecomingDecoration(_navMeshAgent.height, () => { });
            }
        }
    }

    private void BecomingDecoration(float burialHeight, Action callback)
    {
        if (_activationCoroutine != null)
        {
            StopCoroutine(_activationCoroutine);
            _activationCoroutine = null;
        }

        // The agent is disabled before moving, so it does not override the position changes.
        _navMeshAgent.enabled = false;
        Physics.Raycast(_spawnPosition, Vector3.down, out RaycastHit hit);
        Vector3 lowerPosition = hit.point + Vector3.down * burialHeight;
        // This field stays set after the descent finishes, so Deactivation does not run again
        // until Activation clears it.
        _deactivationCoroutine = StartCoroutine(HeightMovement(lowerPosition, _heightMovementDownSpeed, callback));
    }

    private IEnumerator HeightMovement(Vector3 targetPosition, float speed, Action callback)
    {
        // Moves speed units per second and stops within 0.01 units; at speed 0 it never arrives,
        // so the callback never runs.
        while (Vector3.Distance(transform.position, targetPosition) > 0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
            yield return null;
        }
        callback?.Invoke();
    }

    /// <summary>
    /// Inclusion and Shutdown show and hide the same _shutdownObjects list.
    /// </summary>
    private void Inclusion()
    {
        foreach (GameObject obj in _shutdownObjects)
        {
            obj.SetActive(true);
        }
    }

    private void Shutdown()
    {
        foreach (GameObject obj in _shutdownObjects)
        {
            obj.SetActive(false);
        }
    }
}
