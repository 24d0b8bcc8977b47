/*
 * Damages the Timer by _damage at once and then every _interval seconds while the player stays in
 * the trigger. This works only for _lifeTime seconds after the gas is created.
 */
using System.Collections;
using UnityEngine;

public class Gas : MonoBehaviour
{
    [SerializeField] private float _damage;
    [SerializeField] private float _lifeTime;
    [SerializeField] private float _interval;

    private Timer _timer;
    private Coroutine _gasCoroutine;
    private bool _lifeTimeOver;
    
    private void Awake()
    {
        _timer = FindObjectOfType<Timer>();
        StartCoroutine(Timer());
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !_lifeTimeOver)
        {
            // The handle check keeps a second player collider from starting another damage loop.
            if (_gasCoroutine == null)
            {
                _gasCoroutine = StartCoroutine(GasDamage());
            }
        }
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && !_lifeTimeOver)
        {
            if (_gasCoroutine != null)
            {
                StopCoroutine(_gasCoroutine);
                _gasCoroutine = null;
            }
        }
    }

    private IEnumerator GasDamage()
    {
        while (true)
        {
            _timer.Damage(_damage);
            yield return new WaitForSeconds(_interval);
        }
    }

    private IEnumerator Timer()
    {
        var time = 0f;

        while (time < _lifeTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        // StopAllCoroutines also ends a running damage loop, and the flag makes later enter and
        // exit events do nothing.
        _lifeTimeOver = true;
        StopAllCoroutines();
    }
}
