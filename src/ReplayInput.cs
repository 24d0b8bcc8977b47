/*
 * Forwards record, save and replay requests to a Recorder, either through public methods or, when
 * _isEditor is set, from the R, T and P keys. Replay raises onStartAnimation and hands
 * onStopAnimation to the Recorder.
 */
using UnityEngine;
using UnityEngine.Events;

public class ReplayInput : MonoBehaviour {
    public Recorder recorder;
    public bool _isEditor;

    public UnityEvent onStartAnimation;
    public UnityEvent onStopAnimation;


    private void Update()
    {
        if(!_isEditor) return;

        if (Input.GetKeyDown(KeyCode.R))
        {
            StartRecording();
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            StopAndSaveRecording();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            LoadAndStartReplay();
        }
    }

    public void StartRecording()
    {
        recorder.StartRecording();
    }

    public void StopAndSaveRecording()
    {
        recorder.StopAndSaveRecording();
    }

    public void LoadAndStartReplay()
    {
        onStartAnimation?.Invoke();
        recorder.LoadAndStartReplay(onStopAnimation);
    }
}
