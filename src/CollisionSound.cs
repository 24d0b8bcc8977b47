/*
 * Plays one FMOD sound at a time when a listed CollisionCollider reports pending hits, raising
 * start and end UnityEvents around it. Update first polls the playing sound's state, then consumes
 * one pending count from the first collider with hits. When _onlyOne is set, it consumes all of
 * that collider's counts instead.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;

public class CollisionSound : MonoBehaviour
{
    [SerializeField] private string _soundPath;
    [SerializeField] private float _minPitch = 0.8f; 
    [SerializeField] private float _maxPitch = 1.2f;
    [SerializeField] private bool _onlyOne;
    [SerializeField] private CollisionCollider[] _collisionColliders;

    [SerializeField] private UnityEvent _startMusicAction;
    [SerializeField] private UnityEvent _endMusicAction;

    private EventInstance currentSound;
    private bool isPlaying = false;

    private void Update()
    {
        if (isPlaying)
        {
            CheckSoundStopped(); // Проверяем, закончился ли звук
        }

        foreach (var item in _collisionColliders)
        {
            if (item.OnCollisionCount > 0)
            {
                PlaySound();

                if (_onlyOne)
                {
                    // All pending hits are dropped, so a burst of contacts yields a single sound.
                    item.ReduceAllOnCollisionCount();
                    // Returning after the first collider with hits means at most one collider is
                    // handled per frame.
                    return;
                }

                item.ReduceOnCollisionCount();
                return;
            }
        }
    }

    private void PlaySound()
    {
        // Update still consumes the count when this returns, so hits during playback are
        // discarded.
        if (isPlaying) return; // Не запускаем новый звук, если уже играет новый
        _startMusicAction?.Invoke();
        currentSound = RuntimeManager.CreateInstance(_soundPath);
        currentSound.set3DAttributes(transform.position.To3DAttributes());
        currentSound.setPitch(Random.Range(_minPitch, _maxPitch));
        currentSound.start();
        isPlaying = true;
    }

    private void CheckSoundStopped()
    {
        // Получаем состояние воспроизведения
        currentSound.getPlaybackState(out PLAYBACK_STATE playbackState);

        // Если звук больше не играет, сбрасываем флаг
        if (playbackState == PLAYBACK_STATE.STOPPED)
        {
            // Releasing only once STOPPED keeps the handle usable until then; clearing isPlaying
            // reopens PlaySound.
            currentSound.release();
            isPlaying = false;
            _endMusicAction?.Invoke();
        }
    }

    public void StopSound()
    {
        if (!currentSound.isValid()) return;

        // A fade-out stop; CheckSoundStopped later sees STOPPED, releases the instance and fires
        // the end event.
        currentSound.stop(STOP_MODE.ALLOWFADEOUT);
    }

    private void OnDestroy()
    {
        // Останавливаем и освобождаем ресурсы при удалении объекта
        if (currentSound.isValid())
        {
            currentSound.stop(STOP_MODE.IMMEDIATE);
            currentSound.release();
        }
    }
}
