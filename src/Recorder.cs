/*
 * Records the local position and rotation of this object and every descendant at a fixed rate, and
 * replays them by interpolating between recorded frames. Awake collects the parts depth-first,
 * root first, so each frame holds one entry per part in the same order. Replay depends on that
 * order matching the order used at recording. Recording and replay use the file
 * streamingAssets/Animations/fileName, and the supplied UnityEvent fires when playback passes the
 * last frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Unity.VisualScripting;

[System.Serializable]
public class FrameData
{
    public float time;
    public List<Vector3> localPositions = new List<Vector3>();
    public List<Quaternion> localRotations = new List<Quaternion>();
}

[System.Serializable]
public class ReplayData
{
    public List<FrameData> frames = new List<FrameData>();
}

public class Recorder : MonoBehaviour
{
    public string fileName = "bikeReplay.dat";
    /// <summary>
    /// _recording and _replaying are inspector switches that permit the public calls; isRecording
    /// and isReplaying track what is running right now.
    /// </summary>
    public bool _recording;
    public bool _replaying;
    [SerializeField] private float recordFPS = 30f;
    /// <summary>
    /// Computed once in Awake as 1 / recordFPS; at 30 FPS this is about 0.0333 s.
    /// </summary>
    private float recordInterval;

    private float recordTimer = 0f;
    private float currentRecordTime = 0f;

    private int replayIndex;
    private float playbackTime;

    private List<Transform> allParts = new List<Transform>(); // Все части
    private ReplayData replayData = new ReplayData();

    private bool isRecording = false;
    private bool isReplaying = false;

    private SaveSystem saveSystem;
    private ReplayData _loadedAnimation;
    private UnityEvent _endEvents;
    private void Awake()
    {
        saveSystem = new SaveSystem();
        recordInterval = 1f / recordFPS;

        // The replay file is read only here, so enabling _replaying later does not load it.
        if (_replaying)
        {
            string path = Application.streamingAssetsPath + "/Animations/" + fileName;
            _loadedAnimation = saveSystem.Load<ReplayData>(path);
        }

        CollectAllParts(transform);
    }

    private void Update()
    {
        if (isRecording)
        {
            recordTimer += Time.deltaTime;

            // Catches up after long frames: with a 0.0333 s interval and a 0.07 s frame, two
            // frames are recorded and about 0.0033 s carries over. Timestamps come from
            // currentRecordTime, so they stay evenly spaced.
            while (recordTimer >= recordInterval)
            {
                RecordFrame();
                recordTimer -= recordInterval;
            }
        }
        else if (isReplaying)
        {
            PlayFrame();
        }
    }

    private void RecordFrame()
    {
        FrameData frame = new FrameData();
        frame.time = currentRecordTime;
        currentRecordTime += recordInterval; // Записываем точное время

        for (int i = 0; i < allParts.Count; i++)
        {
            var part = allParts[i];
            // A destroyed part still gets a placeholder entry, which keeps the indices aligned
            // with allParts.
            if (part == null)
            {
                frame.localPositions.Add(Vector3.zero);
                frame.localRotations.Add(Quaternion.identity);
            }
            else
            {
                frame.localPositions.Add(part.localPosition);
                frame.localRotations.Add(part.localRotation);
            }
        }

        replayData.frames.Add(frame);
    }



    private void PlayFrame()
    {
        // Interpolation needs two frames; with fewer, replay ends at once and the end events fire.
        if (replayData.frames.Count < 2)
        {
            isReplaying = false;
            _endEvents?.Invoke();
            return;
        }

        playbackTime += Time.deltaTime;

        // Capped at Count - 2 so that replayIndex + 1 stays in range. Example: with times 0, 0.033
        // and 0.067 and playbackTime 0.05, the index stops at 1, and t = InverseLerp(0.033, 0.067,
        // 0.05) = 0.5.
        while (replayIndex < replayData.frames.Count - 2 && replayData.frames[replayIndex + 1].time < playbackTime)
        {
            replayIndex++;
        }

        FrameData currentFrame = replayData.frames[replayIndex];
        FrameData nextFrame = replayData.frames[replayIndex + 1];
        float t = Mathf.InverseLerp(currentFrame.time, nextFrame.time, playbackTime);

        for (int i = 0; i < allParts.Count; i++)
        {
            var part = allParts[i];
            // Index i must refer to the same part as it did at recording time.
            if (part == null) continue;

            part.localPosition = Vector3.Lerp(currentFrame.localPositions[i], nextFrame.localPositions[i], t);
            part.localRotation = Quaternion.Slerp(currentFrame.localRotations[i], nextFrame.localRotations[i], t);
        }

        if (playbackTime > replayData.frames[replayData.frames.Count - 1].time)
        {
            isReplaying = false;
            _endEvents?.Invoke();
        }
    }

    public void StartRecording()
    {
        if(!_recording)
        {
            return;
        }

        // If a replay was started earlier, replayData references the loaded animation, so this
        // also empties that data.
        replayData.frames.Clear();
        replayIndex = 0;
        recordTimer = 0f;
        currentRecordTime = 0f;
        isRecording = true;
        isReplaying = false;
    }

    public void StopAndSaveRecording()
    {
        if (!_recording)
        {
            return;
        }

        isRecording = false;

        string path = Application.streamingAssetsPath + "/Animations/" + fileName;
        saveSystem.Save<ReplayData>(replayData, path);
        Debug.Log("Запись сохранена в: " + path);
    }

    public void LoadAndStartReplay(UnityEvent endEvents)
    {
        if (!_replaying)
        {
            return;
        }

        this._endEvents = endEvents;

        if (_loadedAnimation != null && _loadedAnimation.frames.Count > 0)
        {
            // Uses the data loaded in Awake directly, so replaying again restarts the same frames.
            replayData = _loadedAnimation;
            replayIndex = 0;
            playbackTime = 0f;
            isReplaying = true;
            isRecording = false;

            // Nothing here turns these rigidbodies back to non-kinematic.
            foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
            {
                rb.isKinematic = true;
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("Не удалось загрузить данные воспроизведения.");
        }  
    }

    private void CollectAllParts(Transform root)
    {
        allParts.Clear();
        AddRecursive(root);
    }

    private void AddRecursive(Transform t)
    {
        allParts.Add(t);
        foreach (Transform child in t)
        {
            AddRecursive(child);
        }
    }

    public void StopAnimation()
    {
        // PlayFrame keeps posing the parts for half a second before replay stops.
        StartCoroutine(StopAnimationCoroutine());
    }
    public System.Collections.IEnumerator StopAnimationCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        isReplaying = false; 
    }

    /// <summary>
    /// Resumes from the current replayIndex and playbackTime without resetting them.
    /// </summary>
    public void StartAnimation()
    {
        isReplaying = true;
    }
}
