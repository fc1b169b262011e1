using UnityEngine;

/// <summary>
/// Keeps a single current music source; the mute flag is loaded from the profile.
/// </summary>
public class MusicManager : Singleton<MusicManager> {

    private bool _isMuted;
    /// <summary>
    /// Every track is set to this volume when it starts.
    /// </summary>
    public float _globalVolume = 0.3f;

    private AudioSource _currentMusic = null;

    public bool IsMuted
    {
        get { return _isMuted; }
    }

    private void Start()
    {
        // The profile stores 1 for muted; any other value means not muted.
        _isMuted = Singleton<ProfileManager>.Instance.GetData(ProfileData.MutedMusic) == 1;
    }

    /// <summary>
    /// Toggle the music mute (when muted, pause or stop the current music)
    /// </summary>
    /// <param name="pauseMusic">True if the current music has to be paused instead of stopped</param>
    public void ToggleMute(bool pauseMusic = false)
    {
        // Unmuting does not restart anything; the caller must call Play or Resume.
        _isMuted = !_isMuted;

        if (_isMuted)
        {
            if (pauseMusic)
            {
                Pause();
            }
            else
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Play a new track. If the music was playing, stop it and play the new one.
    /// </summary>
    public void Play(AudioSource musicToPlay)
    {
        // While muted the request is dropped and the current track does not change.
        if (_isMuted)
        {
            return;
        }
        // Asking for the track that is already playing does not restart it.
        if (_currentMusic != null && _currentMusic == musicToPlay && _currentMusic.isPlaying)
        {
            return;
        }
        if (_currentMusic != null)
        {
            _currentMusic.Stop();
        }

        _currentMusic = musicToPlay;
        _currentMusic.volume = _globalVolume;
        _currentMusic.Play();
    }

    /// <summary>
    /// Resume the current music
    /// </summary>
    public void Resume()
    {
        // Play also resumes from where Pause left off.
        if (_currentMusic != null)
        {
            _currentMusic.Play();
        }
    }

    /// <summary>
    /// Stop the current music
    /// </summary>
    public void Stop()
    {
        if (_currentMusic != null)
        {   
            _currentMusic.Stop();
        }
    }

    /// <summary>
    /// Pause the current music
    /// </summary>
    public void Pause()
    {
        if (_currentMusic != null)
        {
            _currentMusic.Pause();
        }
    }

    /// <summary>
    /// Destroys the current audio source
    /// </summary>
    public void DestroyCurrentMusicObject()
    {
        if (_currentMusic != null)
        {
            // Clearing the reference stops later calls from touching a destroyed source.
            Object.DestroyObject(_currentMusic.gameObject);
            _currentMusic = null;
        }
    }
}
