/*
 * Plays gamepad rumble and camera shake from the static RamblePulse, which other code sets: x is
 * the low motor speed, y the high motor speed and z the duration in seconds. A new pulse starts
 * only when its x + y exceeds that of the pulse already playing, so weaker pulses during a
 * stronger one are ignored. When the duration ends, both vectors are reset to zero. The motors are
 * also held silent while the time scale is zero.
 */
using HeneGames.DialogueSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;


public class Ramble : MonoBehaviour
{
    public static Vector3 RamblePulse = Vector3.zero;

    private Vector3 _useRamblePulse = Vector3.zero;

    private Coroutine _rumbleCoroutine;

    private CameraShake _cameraShake;



    private void Awake()
    {
        _cameraShake = FindObjectOfType<CameraShake>();
    }

    private void Update()
    {
        if (Time.timeScale == 0 && Gamepad.current != null)
        {
            Gamepad.current.SetMotorSpeeds(0f, 0f);
        }

        float ramblePulseValue = RamblePulse.x + RamblePulse.y;
        float useRamblePulseValue = _useRamblePulse.x + _useRamblePulse.y;
        if (ramblePulseValue > useRamblePulseValue)
        {
            _useRamblePulse = RamblePulse;

            RumblePulse(RamblePulse.x, RamblePulse.y, RamblePulse.z);
            // Magnitude includes the duration in z. Example: the pulse (0.5, 0.5, 1) has a
            // magnitude of about 1.22, giving a first argument of about 0.24.
            _cameraShake.StartRotationalShake(0.2f * RamblePulse.magnitude, RamblePulse.magnitude);
        }
    }

    private void RumblePulse(float lowFrequency, float highFrequency, float time)
    {
        BikeImpactSound.Play();

        Gamepad gamePad = Gamepad.current;
        if (gamePad != null)
        {
            gamePad.SetMotorSpeeds(lowFrequency, highFrequency);
        }

        if (_rumbleCoroutine != null)
        {
            // Restarting the timer means the newest pulse's duration decides when the motors stop.
            StopCoroutine(_rumbleCoroutine);
            _rumbleCoroutine = null;
        }
        _rumbleCoroutine = StartCoroutine(StopRumble(time, gamePad));
    }
    private IEnumerator StopRumble(float time, Gamepad pad)
    {
        float counter = 0f;
        while (counter < time)
        {
            // Time.deltaTime is 0 while timeScale is 0, so the countdown pauses during a pause.
            counter += Time.deltaTime;
            yield return null;
        }

        if (pad != null)
        {
            pad.SetMotorSpeeds(0f, 0f);
        }

        RamblePulse = Vector3.zero;
        _useRamblePulse = Vector3.zero;
    }
}
