/*
 * When the bike comes within range, it launches a fresh copy of each rocket in _rockets, half a
 * second apart, and hides the originals. It then shows the originals again one by one over
 * _reloadTime before it can fire again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Landing : MonoBehaviour
{
	[SerializeField] private List<LandingRocket> _rockets;
	[SerializeField] private float _detectionDistance;
    [SerializeField] private float _reloadTime;

    private bool _isReadyToFire = true;
    
    /// <summary>
    /// Static, so every Landing shares the player found by the first one to wake.
    /// </summary>
    private static Transform _player;

    private void Awake()
    {
        if (_player == null)
        {
            _player = FindObjectOfType<BikeController>().transform;
        }
    }

    private void Update()
    {
    	if (Vector3.Distance(transform.position, _player.position) < _detectionDistance && _isReadyToFire)
    	{
            _isReadyToFire = false;
    		StartCoroutine(FireCoroutine());
    	}
    }

    private IEnumerator FireCoroutine()
    {
        foreach (var rocket in _rockets)
        {
            var newRocket = Instantiate(rocket);
            newRocket.transform.position = rocket.transform.position;
            newRocket.Shot();
            rocket.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }

        StartCoroutine(Reload());
    }

    private IEnumerator Reload()
    {
        // Spreads the reload evenly: 3 seconds over 4 rockets shows one every 0.75 seconds.
        var interval = _reloadTime / _rockets.Count;

        for (var i = 0; i < _rockets.Count; i++)
        {
            yield return new WaitForSeconds(interval);

            _rockets[i].gameObject.SetActive(true);
        }
        _isReadyToFire = true;
    }
}
