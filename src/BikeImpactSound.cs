/*
 * Plays a one-shot impact event through a static handle shared by all instances, stopping any
 * previous one, while Update follows the root transform.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class BikeImpactSound : MonoBehaviour
{
    private static EventInstance _bikeImpact;

    private void Update()
    {
        _bikeImpact.set3DAttributes(transform.root.To3DAttributes());
    }

    public static void Play()
    {
        _bikeImpact.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _bikeImpact = RuntimeManager.CreateInstance("event:/Map/Bike Impact");
        _bikeImpact.start();
        _bikeImpact.release();
    }
}
