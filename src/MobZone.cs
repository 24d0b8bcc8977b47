/*
 * Wakes a zone's mobs while the player is inside it. MobZoneTrigger colliders count player entries
 * and exits into ActiveTriggers. Each frame, MobZone treats a positive count as the player being
 * in the zone and, if no pass is running, starts a coroutine. That coroutine activates the
 * inactive mobs in WakeUpMobs one at a time in random order, with short random delays, dropping
 * destroyed entries along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MobZone : MonoBehaviour
{
    /// <summary>
    /// Shared by all zones and found once from the BikeController by the first zone to wake.
    /// </summary>
    public static Transform Player;
    [HideInInspector] public List<ZoneAI> WakeUpMobs = new List<ZoneAI>();
    [HideInInspector] public bool PlayerInZone;
    /// <summary>
    /// This is a counter, so overlapping trigger colliders count as leaving only when the last one
    /// is exited.
    /// </summary>
    [HideInInspector] public int ActiveTriggers;
    
    private float _lastTime;
    private Coroutine _coroutine;

    private void Awake()
    {
        if (Player == null)
        {
            Player = FindObjectOfType<BikeController>().transform;
        }
            
    }

    private void Update()
    {
        CheckPlayer();
    }

    private void CheckPlayer()
    {
        PlayerInZone = ActiveTriggers > 0;

        if (PlayerInZone && _coroutine == null)
        {
            _coroutine = StartCoroutine(WakeUpMobsCoroutine());
        }
        
    }

    IEnumerator WakeUpMobsCoroutine()
    {
        var notAwakeMobs = new List<ZoneAI>(WakeUpMobs);

        while (notAwakeMobs.Count != 0)
        {
            var mobIndex = Random.Range(0, notAwakeMobs.Count);

            // A destroyed mob compares equal to null under Unity's equality operator.
            if (notAwakeMobs[mobIndex] == null)
            {
                WakeUpMobs.Remove(notAwakeMobs[mobIndex]);
                notAwakeMobs.RemoveAt(mobIndex);
                continue;
            }
            
            if (!notAwakeMobs[mobIndex].gameObject.activeSelf)
            {
                // Each inactive mob appears after a delay of 0 to 0.2 seconds; mobs that are
                // already active are skipped without waiting.
                yield return new WaitForSeconds(Random.Range(0f, 0.2f));
                notAwakeMobs[mobIndex].gameObject.SetActive(true);
            }
            notAwakeMobs.RemoveAt(mobIndex);
            
            yield return null;
        }

        // Cleared so a later entry can start another pass. The yield first lets StartCoroutine hand
        // back its handle when the pass ends at once (no mob left to wake).
        yield return null;
        _coroutine = null;
    }
}

public class MobZoneTrigger : MonoBehaviour
{
    [HideInInspector] public MobZone MobZone;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            MobZone.ActiveTriggers++;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            MobZone.ActiveTriggers--;
        }
    }
}
