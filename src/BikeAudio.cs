/*
 * Drives the bike's looping pedal, ratchet and asphalt FMOD sounds from the BikeController's speed
 * and grounding and the vertical input, plus a one-shot brake event. The loops are created and
 * started once in Awake, then only paused or resumed. Ratchet volume and pitch and asphalt volume
 * scale with speed between the serialized thresholds. Update uses pedals while the vertical action
 * is active on the ground, and the ratchet when coasting above the minimum speed. It then runs the
 * brake logic and moves every instance to its transform; OnDestroy stops and releases the loops.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class BikeAudio : MonoBehaviour
{
    [SerializeField] private BikeController _bikeController;
    [SerializeField] private Transform _pedalsPosition;
    [SerializeField] private Transform _ratchedPosition;
    [SerializeField] private Transform _asphaltPosition;
    [SerializeField] private Transform _brakePosition;
    [SerializeField] private float _minSpeedOffRatched;
    [SerializeField] private float _minSpeedRatched;
    [SerializeField] private float _maxSpeedRatched;
    [SerializeField] private float _maxSpeedAsphalt;

    private EventInstance _pedals;
    private EventInstance _ratched;
    private EventInstance _asphalt;
    private EventInstance _brake;

    private bool _isTurnBack;

    private void Awake()
    {
        // Each loop is started and then immediately paused, so later frames only toggle pause
        // instead of restarting the event.
        _pedals = RuntimeManager.CreateInstance("event:/Map/Pedals");
        _pedals.set3DAttributes(_pedalsPosition.To3DAttributes());
        _pedals.start();
        _pedals.setPaused(true);

        _ratched = RuntimeManager.CreateInstance("event:/Map/Ratchet");
        _ratched.set3DAttributes(_ratchedPosition.To3DAttributes());
        _ratched.start();
        _ratched.setPaused(true);

        _asphalt = RuntimeManager.CreateInstance("event:/Map/Asphalt");
        _asphalt.set3DAttributes(_asphaltPosition.To3DAttributes());
        _asphalt.start();
        _asphalt.setPaused(true);
    }

    private void OnDestroy()
    {
        _pedals.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _pedals.release();
        _ratched.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _ratched.release();
        _asphalt.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _asphalt.release();
    }

    private void Update()
    {
        // While the controller is disabled, every sound keeps whatever pause state it last had.
        if (!_bikeController.enabled)
        {
            return;
        }

        if (PlayerInput.CheckActivity(PlayerActions.NewVertical) && _bikeController.IsGrounded())
        {
            _ratched.setPaused(true);

            Pedals();

            Asphalt();
        }
        else
        {
            _pedals.setPaused(true);

            // At or below this coasting speed, both the ratchet and the road noise are paused.
            if (Mathf.Abs(_bikeController.CurrentSpeed) <= _minSpeedOffRatched)
            {
                _ratched.setPaused(true);
                _asphalt.setPaused(true);
            }
            else
            {
                Ratched();

                Asphalt();
            }
        }

        BrakeLogic();

        AudioMove();
    }

    private void Pedals()
    {
        _pedals.setPaused(false);
        return;
    }

    private void Ratched()
    {
        _ratched.setPaused(false);

        // Volume ramps 0→1 between the off and minimum ratchet speeds; with off 1, minimum 3 and
        // speed 2 it is 0.5.
        float volume = Mathf.InverseLerp(_minSpeedOffRatched, _minSpeedRatched, Mathf.Abs(_bikeController.CurrentSpeed));

        _ratched.setVolume(Mathf.Clamp(volume, 0f, 1f));

        // Pitch rises from 1 to 2 across the ratchet speed range; speed 5 in a 3–7 range gives
        // progress 0.5 and pitch 1.5.
        float pitchProgress = Mathf.Clamp(Mathf.InverseLerp(_minSpeedRatched, _maxSpeedRatched, Mathf.Abs(_bikeController.CurrentSpeed)), 0f, 1f);

        float pitch = Mathf.Lerp(1f, 2f, pitchProgress);

        _ratched.setPitch(pitch);
    }

    private void Asphalt()
    {
        // Road noise starts only above the ratchet's top speed, taking over as the ratchet reaches
        // full pitch.
        if (Mathf.Abs(_bikeController.CurrentSpeed) > _maxSpeedRatched && _bikeController.IsGrounded())
        {
            _asphalt.setPaused(false);

            float volume = Mathf.InverseLerp(_maxSpeedRatched, _maxSpeedAsphalt, Mathf.Abs(_bikeController.CurrentSpeed));

            _asphalt.setVolume(Mathf.Clamp(volume, 0f, 1f));

            return;
        }
        else
        {
            _asphalt.setPaused(true);
        }
    }

    private void BrakeLogic()
    {
        // A negative product means input opposes the forward motion; velocity 4 with input -1
        // gives -4 and triggers the brake.
        if (_bikeController.ForwardVelocity * PlayerInput.GetValue<float>(PlayerActions.NewVertical) < 0f)
        {
            Brake();
        }
        else if (_brake.isValid() && !_isTurnBack)
        {
            // Fades the brake out once the opposing input ends, unless IsTurnBack set the flag to
            // keep it playing.
            _brake.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    public void Brake()
    {
        // A released instance stays valid while it still plays, so only one brake sound exists at
        // a time.
        if(_brake.isValid())
        {
            return;        
        }

        _isTurnBack = false;

        _brake = RuntimeManager.CreateInstance("event:/Map/Brake");
        _brake.set3DAttributes(_brakePosition.To3DAttributes());
        _brake.start();
        // Released right after start so FMOD frees it when it finishes; until then the handle
        // still serves stop and position updates.
        _brake.release();
    }

    public void IsTurnBack()
    {
        _isTurnBack = true;
    }

    private void AudioMove()
    {
        // Positions are refreshed every frame because Awake set them only once.
        _pedals.set3DAttributes(_pedalsPosition.To3DAttributes());
        _ratched.set3DAttributes(_ratchedPosition.To3DAttributes());
        _asphalt.set3DAttributes(_asphaltPosition.To3DAttributes());
        if (_brake.isValid())
        {
            _brake.set3DAttributes(_brakePosition.To3DAttributes());
        }
    }
}
