/*
 * Plays a footstep event at this transform with a random pitch between the two serialized values,
 * immediately stopping any previous step first.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class StepSound : MonoBehaviour
{
    [SerializeField] private float pitch1, pitch2;

    private EventInstance _step;

    public void Step()
    {
        _step.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        _step = RuntimeManager.CreateInstance("event:/Cafe/Step");
        _step.set3DAttributes(transform.To3DAttributes());
        _step.setPitch(Random.Range(pitch1, pitch2));
        _step.start();

        _step.release();
    }
}
