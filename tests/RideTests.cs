/*
 * Each test builds a physics bike through MakeBike inside Build, drives it with simulated key
 * presses and fixed-step frames, and then checks BikeController's torques, velocities and flags,
 * along with the parts attached to it: the upright locks, turning back, the rider's impact push,
 * the FMOD sounds, the camera rig with free look, the camera shake and the bag. MakeBike fills the
 * shared _bike, _rb and wheel fields, and MakeAudio and MakeCameraRig read _bike, so they must run
 * after it. Sound state is read from the audio component's private event instances through Ev.
 */
using System.Reflection;
using CourierGame.Controllers;
using FMOD.Studio;
using UnityEngine;
using Xunit;

// Jobs 1-5: the bike ride, its upright locks, turning back, its sounds and its camera; then BikeController's rules.
public class RideTests : SceneTest
{
    /// <summary>
    /// Input System control paths for the four riding keys.
    /// </summary>
    private const string W = "<Keyboard>/w", S = "<Keyboard>/s", A = "<Keyboard>/a", D = "<Keyboard>/d";
    private BikeController _bike;
    private Rigidbody _rb;
    private WheelCollider _back, _front;

    // The bike of the main map (as in the example): input, body, two wheels, controller.
    // The ground runs from groundStart to z 200 (none when null).
    private void MakeBike(float? groundStart = -200f)
    {
        Make("PlayerInput").AddComponent<PlayerInput>();
        // The ground is centred at (g + 200) / 2 with length 200 − g; the default −200 gives a
        // 400-long strip centred on 0, and 0 gives a 200-long strip from z 0, leaving the back
        // wheel at z −0.6 over nothing.
        if (groundStart is float g) Ground((g + 200f) / 2f, 400f, 200f - g);
        GameObject bike = Make("Bike");
        // The bike starts 1 unit up, with both wheels 0.5 below its centre and 0.6 ahead of and
        // behind it.
        bike.transform.position = new Vector3(0f, 1f, 0f);
        _rb = bike.AddComponent<Rigidbody>();
        Host.Set(_rb, "_mass", 50f);
        _back = Add<WheelCollider>("BackWheel", bike.transform);
        _back.transform.localPosition = new Vector3(0f, -0.5f, -0.6f);
        _front = Add<WheelCollider>("FrontWheel", bike.transform);
        _front.transform.localPosition = new Vector3(0f, -0.5f, 0.6f);
        // Motor torque 100, back speed cap 4, brake 200, steering 30 at rest; ForwardMaxSpeed 10
        // and MinRudderRotation 10 are set afterwards through properties.
        _bike = Set(bike.AddComponent<BikeController>(), ("_rb", _rb), ("_backWheelCollider", _back),
            ("_frontWheelCollider", _front), ("MotorTorque", 100f), ("_backMaxSpeed", 4f), ("_brakeTorque", 200f),
            ("_maxRudderRotation", 30f), ("_slowXAngle", 20f));
        _bike.ForwardMaxSpeed = 10f;
        _bike.MinRudderRotation = 10f;
    }

    private BikeAudio MakeAudio()
    {
        Transform t = _bike.transform;
        // Every sound position is the bike itself; the ratchet speed band of 1 to 2 and the
        // asphalt cap of 6 are the speeds the audio checks work against.
        return Set(Add<BikeAudio>("BikeAudio"), ("_bikeController", _bike), ("_pedalsPosition", t),
            ("_ratchedPosition", t), ("_asphaltPosition", t), ("_brakePosition", t), ("_minSpeedOffRatched", 0.5f),
            ("_minSpeedRatched", 1f), ("_maxSpeedRatched", 2f), ("_maxSpeedAsphalt", 6f));
    }

    private static EventInstance Ev(object o, string field)
        => (EventInstance)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    private static bool Paused(object o, string field)
    {
        Ev(o, field).getPaused(out bool paused);
        return paused;
    }

    /// <summary>
    /// Signed yaw from −180 to 180, so angles near 0 and 360 compare directly.
    /// </summary>
    private float Yaw => Mathf.DeltaAngle(0f, _bike.transform.eulerAngles.y);

    [Fact]
    public void RideThrottleThenBrakeThenReverse()
    {
        Build(() => MakeBike());
        Host.Press(W);
        Frames(60);
        // Holding W gives the full motor torque of 100 to the back wheel.
        Assert.Equal(100f, _back.motorTorque);
        float forward = _rb.linearVelocity.z;
        Assert.True(forward > 2f && _bike.transform.position.z > 0.5f, $"v {forward}");

        Host.Release(W);
        Host.Press(S);
        Frames(3);
        // Braking while still moving forward puts 200 on both wheels and does not yet latch
        // reverse.
        Assert.Equal(200f, _back.brakeTorque);
        Assert.Equal(200f, _front.brakeTorque);
        Assert.True(_rb.linearVelocity.z < forward && !_bike.isReverseTorque);

        Frames(90);
        // Once stopped with S still held, reverse latches: the motor gives −50, half the forward
        // torque, the brakes are released, and the bike rolls back faster than 0.5.
        Assert.True(_bike.isReverseTorque);
        Assert.Equal(-50f, _back.motorTorque);
        Assert.Equal(0f, _back.brakeTorque);
        Assert.True(_rb.linearVelocity.z < -0.5f, $"v {_rb.linearVelocity.z}");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SuddenStopPushesTheRiderForwardFromItsSeat()
    {
        Transform rider = null;
        Build(() =>
        {
            MakeBike();
            rider = Make("Rider", _bike.transform).transform;
            rider.localPosition = new Vector3(0f, 1f, 0f);
            var ik = rider.gameObject.AddComponent<CharacterIK>();
            ik.enabled = false; // only its speed matters here
            Set(rider.gameObject.AddComponent<CharacterImpact>(), ("_bikeRb", _rb), ("_characterIK", ik), ("_divider", new Vector3(10f, 10f, 10f)),
                ("_minPosition", new Vector3(-1f, 0f, -1f)), ("_maxPosition", new Vector3(1f, 2f, 1f)), ("_difference", new Vector3(2f, 2f, 2f)));
        });
        Host.Press(W);
        Frames(60);
        float speed = _rb.linearVelocity.z;
        Host.Release(W);
        // Zeroing the velocity acts as a sudden stop, such as hitting a wall.
        _rb.linearVelocity = Vector3.zero; // into a wall
        Frames(90);
        Assert.Equal(1f, rider.localPosition.y, 2);
        // With _divider 10 the push is the speed before the stop divided by 10, for example 3 →
        // 0.3, and the rider is expected to settle up to 0.1 short of it; _maxPosition z caps it
        // at 1.
        Assert.InRange(rider.localPosition.z, speed / 10f - 0.1f, speed / 10f); // the push stops 0.1 short
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LocksClearRollClampSpinTiltOnOneWheelAndPushOutWhenStuck()
    {
        // Ground only under the front wheel.
        Build(() =>
        {
            MakeBike(0f);
            Set(_bike.gameObject.AddComponent<Locks>(), ("_bikeController", _bike), ("_frontWheel", _front), ("_backWheel", _back));
        });
        _bike.transform.rotation = Quaternion.Euler(0f, 0f, 20f);
        _rb.angularVelocity = new Vector3(0f, 5f, 0f);
        // One 0.02 s step: a roll of 20 is expected to clear to 0, the pitch to become −0.3 with
        // only the front wheel grounded, and a yaw spin of 5 to be clamped to 1.5.
        Frames(1, 0.02f);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, _bike.transform.eulerAngles.z), 2);
        Assert.Equal(-0.3f, Mathf.DeltaAngle(0f, _bike.transform.eulerAngles.x), 2);
        Assert.Equal(1.5f, _rb.angularVelocity.y, 3);

        // Stuck on the edge, the front wheel holding it and the back one over the void: pushed up along its up after 2 s.
        _bike.transform.SetPositionAndRotation(new Vector3(0f, 1f, 0f), Quaternion.identity);
        _rb.angularVelocity = Vector3.zero;
        // 99 steps of 0.02 s make 1.98 s, just under the 2 s wait, so no push yet; two more steps
        // pass 2 s and the bike is pushed up at between 6 and 7.
        Frames(99, 0.02f);
        Assert.Equal(0f, _rb.linearVelocity.y, 3);
        Frames(2, 0.02f);
        Assert.InRange(_rb.linearVelocity.y, 6f, 7f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TurnBackTurnsGroundedBikeWithBrakeSoundAndSideChangeAborts()
    {
        BikeAudio audio = null;
        Build(() =>
        {
            MakeBike();
            audio = MakeAudio();
            Set(_bike.gameObject.AddComponent<TurnBack>(), ("_bikeController", _bike), ("_bikeAudio", audio), ("_rotationSpeed", 5f));
        });
        // One frame lets the components start before space is pressed.
        Frames(1);
        Host.Press("<Keyboard>/space");
        Frames(90);
        // After 90 frames a turn at speed 5 is expected to stand at 177–180 degrees, with the
        // brake sound playing.
        Assert.InRange(Yaw, 177f, 180f);
        Ev(audio, "_brake").getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);

        // A second turn, aborted by steering to the other side.
        Host.Release("<Keyboard>/space");
        Frames(1);
        Host.Press("<Keyboard>/space");
        Frames(10);
        Host.Press(A);
        Frames(3);
        float aborted = Yaw;
        Frames(30);
        Assert.Equal(aborted, Yaw, 3);
        // The second turn started from about 178 and aimed at about 358; an abort by steering left
        // must freeze it more than 10 degrees short of that.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(aborted, 358f)) > 10f, $"yaw {aborted}");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BikeAudioPedalsCoastsAndBrakes()
    {
        BikeAudio audio = null;
        Build(() =>
        {
            MakeBike();
            audio = MakeAudio();
        });
        Host.Press(W);
        Frames(60);
        // Pedalling plays the pedal and asphalt loops and pauses the ratchet.
        Assert.False(Paused(audio, "_pedals"));
        Assert.True(Paused(audio, "_ratched"));
        Assert.False(Paused(audio, "_asphalt"));

        Host.Release(W);
        Frames(2);
        Assert.True(Paused(audio, "_pedals"));
        // Coasting pauses the pedals and plays the ratchet; at the speed built up by W its pitch
        // is expected to be 2.
        Assert.False(Paused(audio, "_ratched"));
        Ev(audio, "_ratched").getPitch(out float pitch);
        Assert.Equal(2f, pitch);

        Host.Press(S);
        Frames(2);
        // The brake sound exists only while S is held and is released once S is let go.
        Assert.True(Ev(audio, "_brake").isValid());
        Host.Release(S);
        Frames(2);
        Assert.False(Ev(audio, "_brake").isValid());

        // Destroyed with its scene, it stops and releases its looping sounds.
        EventInstance[] loops = { Ev(audio, "_pedals"), Ev(audio, "_ratched"), Ev(audio, "_asphalt") };
        // Destroying the audio object must stop and release all three loops, so none of the kept
        // handles stays valid.
        Object.Destroy(audio.gameObject);
        Frames(1);
        Assert.All(loops, e => Assert.False(e.isValid()));
        Assert.Empty(Host.Exceptions);
    }

    // The bike camera of the main map (bike at z 10): rig -> wheeling compensation -> tilt at the given pitch -> camera 6
    // behind it, as the prefab nests them, with free look; walls of layer 6 stop the camera.
    private (Transform wheeling, Transform tilt, CameraCollider camera, MeshRenderer rider) MakeCameraRig(float pitch)
    {
        Add<GhostMode>("GhostMode");
        Transform bike = _bike.transform;
        bike.position = new Vector3(0f, 1f, 10f);
        var rider = Add<MeshRenderer>("Rider", bike);
        // The rider starts fully opaque, so the fade shows as a drop from 1.
        rider.material.SetFloat("Transparency", 1f);
        var config = ScriptableObject.CreateInstance<CameraRigConfig>();
        config.followPositionXZSpeed = config.followPositionYSpeed = config.followRotationSpeed = 5f;
        config.wheelingCompensationOffset = 2f;
        config.wheelingCompensationAngle = 10f;
        config.wheelingCompensationSpeed = 5f;
        Transform rig = Make("CameraRig").transform;
        Transform wheeling = Make("WheelingCompensation", rig).transform;
        Transform tilt = Make("Tilt", wheeling).transform;
        tilt.localPosition = new Vector3(0f, 2f, 0f);
        tilt.localEulerAngles = new Vector3(pitch, 0f, 0f);
        var camera = Add<CameraCollider>("Camera", tilt);
        camera.transform.localPosition = new Vector3(0f, 0f, -6f);
        // Fading is tuned between 2 and 10 units, and the camera keeps 0.3 from walls; only layer
        // 6 counts as a wall.
        Set(camera, ("_bike", bike), ("_tiltCollider", Make("TiltCollider").transform), ("_materials", new Renderer[] { rider }),
            ("_minDistance", -2f), ("_fadeMinDistance", 2f), ("_fadeMaxDistance", 10f), ("_followReturnSpeed", 5f),
            ("_distanceToWall", 0.3f), ("_returnSphereRadius", 0.5f), ("_parentLayerMask", (LayerMask)(1 << 6)));
        var cameraRig = Set(rig.gameObject.AddComponent<CameraRig>(), ("_config", config), ("_cameraCollider", camera),
            ("_followTransform", bike), ("_wheelingCompensationTransform", wheeling));
        Set(rig.gameObject.AddComponent<FreeCamera>(), ("_bikeController", _bike), ("_tiltAngle", tilt), ("_cameraCollider", camera),
            ("_cameraRig", cameraRig), ("_config", config), ("_sense", 0.2f), ("_minX", -30f), ("_maxX", 60f), ("_timeOfReturnToDefaultMode", 0.5f),
            ("_returnSpeed", 5f), ("_defaultFollowRotationSpeed", 5f), ("_defaultWheelingCompensationSpeed", 5f));
        return (wheeling, tilt, camera, rider);
    }

    [Fact]
    public void CameraRigFollowsBikeShiftsWithSteeringFadesRiderAndFreeLookReturns()
    {
        Transform bike = null, wheeling = null, tilt = null;
        MeshRenderer rider = null;
        Build(() =>
        {
            MakeBike();
            bike = _bike.transform;
            (wheeling, tilt, _, rider) = MakeCameraRig(15f);
        });
        Host.Press(D);
        Frames(120);
        Transform rigT = wheeling.parent;
        Assert.True(Vector3.Distance(rigT.position, bike.position) < 0.01f, $"rig {rigT.position}");
        // Steering right holds the wheeling transform at the config's offset of 2 and angle of 10.
        Assert.Equal(2f, wheeling.localPosition.x, 2);
        Assert.Equal(10f, wheeling.localEulerAngles.y, 1);
        Assert.Equal(0.5f, rider.material.GetFloat("Transparency"), 3);

        // A mouse look pitches the tilt; riding on after the return delay brings it back to its start.
        Host.Release(D);
        // A 50-pixel mouse move at sense 0.2 turns the tilt by 10 degrees: 15 − 10 = 5.
        Host.MoveMouse(new Vector2(0f, 50f));
        Frames(30);
        Assert.Equal(5f, tilt.localEulerAngles.x, 1);
        Host.Press(W);
        // Riding forward past the 0.5 s return time brings the tilt back to its starting 15
        // degrees.
        Frames(120);
        Assert.Equal(15f, tilt.localEulerAngles.x, 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FreeLookStartsFromAnUpwardTiltAndTurnsBackAtOnceFromItsLimit()
    {
        Transform tilt = null;
        Build(() =>
        {
            MakeBike();
            (_, tilt, _, _) = MakeCameraRig(-10f);
        });
        float Pitch() => Mathf.DeltaAngle(0f, tilt.localEulerAngles.x);
        Frames(2);
        Host.MoveMouse(new Vector2(0f, 50f));
        Frames(20);
        // From −10, the same 10-degree step upward gives −20.
        Assert.Equal(-20f, Pitch(), 0);

        // Pushed 40 degrees past the -30 limit, then back by 10: the view turns back at once.
        Host.MoveMouse(new Vector2(0f, 250f));
        Frames(20);
        // The view stops at the −30 limit however far the mouse goes.
        Assert.Equal(-30f, Pitch(), 0);
        Host.MoveMouse(new Vector2(0f, 200f));
        Frames(20);
        // Moving the mouse back 50 pixels gives −20 at once, so the excess past the limit is not
        // kept.
        Assert.Equal(-20f, Pitch(), 0);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CameraPullsInFrontOfAWallBetweenItAndTheBike()
    {
        CameraCollider camera = null;
        Build(() =>
        {
            MakeBike();
            camera = MakeCameraRig(15f).camera;
            var wall = Add<BoxCollider>("Wall");
            wall.gameObject.layer = 6;
            wall.transform.position = new Vector3(0f, 5f, 7f);
            // The 0.2-thick wall at z 7 spans z 6.9 to 7.1, so its face toward the bike is at 7.1.
            wall.size = new Vector3(10f, 10f, 0.2f);
        });
        Frames(120);
        // The camera is expected between the face and 8, where the 0.3 gap to the wall fits.
        Assert.InRange(camera.transform.position.z, 7.1f, 8f); // the wall's face is at z 7.1
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CameraShakeRestartedMidwayEndsAtItsRestRotation()
    {
        var shake = Add<CameraShake>("Camera");
        Quaternion rest = Quaternion.Euler(15f, 0f, 0f);
        shake.transform.localRotation = rest;
        shake.StartRotationalShake(0.5f, 10f);
        Frames(10);
        // Restarting mid-shake must still settle on the first rest rotation, not on the shaken one
        // it had at the restart.
        shake.StartRotationalShake(0.2f, 10f);
        Frames(30);
        Assert.True(Quaternion.Angle(rest, shake.transform.localRotation) < 0.01f, shake.transform.localEulerAngles.ToString());
    }

    // BikeController's rules: speed cap with bonuses, reverse latch, steering limit by speed.
    [Fact]
    public void SpeedCapAddsBonusesAndFallingAndClampsVelocity()
    {
        Build(() => MakeBike());
        _bike.ForwardBonus.Add(new Bonus { bonusName = "fan", addValue = 5f });
        _bike.BackwardBonus.Add(new Bonus { bonusName = "trip", addValue = 1f });
        Host.Press(W);
        // Two steps let the W press register before the velocity is overridden.
        Frames(2, 0.02f);
        _rb.linearVelocity = new Vector3(0f, 0f, 30f);
        Frames(1, 0.02f);
        // The forward cap is 10 plus the fan's 5, so 15; the 30 set above is clamped to it.
        Assert.Equal(15f, _bike.CurrentMaxSpeed);
        Assert.Equal(15f, _rb.linearVelocity.z, 3);
        // At the cap the motor gives no torque; once the speed falls below it, the full 100
        // returns.
        Assert.Equal(0f, _back.motorTorque);
        Frames(2, 0.02f);
        Assert.Equal(100f, _back.motorTorque);

        // Falling at 5 raises the cap by 5.
        _rb.linearVelocity = new Vector3(0f, -5f, 30f);
        Frames(1, 0.02f);
        Assert.Equal(20f, _rb.linearVelocity.z, 3);

        // Reverse uses the back cap and BackwardBonus.
        Host.Release(W);
        Host.Press(S);
        _rb.linearVelocity = Vector3.zero;
        Frames(2, 0.02f);
        _rb.linearVelocity = new Vector3(0f, 0f, -30f);
        Frames(1, 0.02f);
        // The back cap is 4 plus trip's 1, so 5, and −30 is clamped to −5.
        Assert.Equal(5f, _bike.CurrentMaxSpeed);
        Assert.Equal(-5f, _rb.linearVelocity.z, 3);
    }

    [Fact]
    public void ReverseLatchHoldsUntilForwardThrottle()
    {
        Build(() => MakeBike());
        Host.Press(S);
        // Pressing S from a standstill latches reverse right away, at −50 torque.
        Frames(3, 0.02f);
        Assert.True(_bike.isReverseTorque);
        Assert.Equal(-50f, _back.motorTorque);

        // Coasting keeps it; back input while rolling forward drives back instead of braking.
        Host.Release(S);
        Frames(3, 0.02f);
        Assert.True(_bike.isReverseTorque);
        // Rolling forward at 3 with the latch on, S drives backwards with no brake instead of
        // braking.
        _rb.linearVelocity = new Vector3(0f, 0f, 3f);
        Host.Press(S);
        Frames(2, 0.02f);
        Assert.True(_bike.isReverseTorque);
        Assert.Equal(0f, _back.brakeTorque);
        Assert.Equal(-50f, _back.motorTorque);

        Host.Release(S);
        Host.Press(W);
        Frames(2, 0.02f);
        // Forward throttle clears the latch and restores 100 torque.
        Assert.False(_bike.isReverseTorque);
        Assert.Equal(100f, _back.motorTorque);
    }

    [Theory]
    [InlineData(0f, 30f)]
    [InlineData(7f, 20f)]
    [InlineData(20f, 10f)]
    public void SteeringLimitFallsWithSpeed(float speed, float limit)
    {
        // In the air without gravity: no damping and no wheel forces, so the speed stays.
        Build(() => MakeBike(null));
        _rb.useGravity = false;
        _bike.ForwardMaxSpeed = 30f;
        _rb.linearVelocity = new Vector3(0f, 0f, speed);
        Host.Press(D);
        Frames(2, 0.02f);
        // Steering builds up gradually, reaching 2 degrees after two steps, then settles at the
        // limit: 30 (_maxRudderRotation) at rest, 10 (MinRudderRotation) at 20, and 20 at speed 7.
        Assert.Equal(2f, _front.steerAngle, 3);
        Frames(30, 0.02f);
        Assert.Equal(limit, _front.steerAngle, 3);
    }

    [Fact]
    public void BagPitchesAgainstAClimbInTheAirDownToItsNegativeLimit()
    {
        Transform bag = null;
        Build(() =>
        {
            MakeBike(null);
            bag = Set(Add<Bag>("Bag", _bike.transform), ("_bikeController", _bike), ("_bikeRb", _rb), ("_factor", new Vector3(10f, 0f, 0f)),
                ("_minValues", new Vector3(-10f, 0f, 0f)), ("_maxValues", new Vector3(10f, 0f, 0f))).transform;
        });
        // Climbing at 10 with a factor of 10 would pitch the bag far past its limits, so it is
        // expected to rest at its minimum of −10, tilted against the climb.
        _rb.linearVelocity = new Vector3(0f, 10f, 0f);
        Frames(10, 0.02f);
        Assert.Equal(-10f, Mathf.DeltaAngle(0f, bag.localEulerAngles.x), 3);
    }
}
