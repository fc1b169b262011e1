using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds its sound sources by name under the tagged container of each loaded scene, so sound names
/// must be unique there.
/// </summary>
public class SfxManager : Singleton<SfxManager>
{
    private const string _sfxContainerTag = "SfxContainer";

    private bool _isMuted;
    public float _globalVolume = 0.7f;

    private Dictionary<string, AudioSource> _sfxsInScene = new Dictionary<string, AudioSource>();

    public bool IsMuted
    {
        get { return _isMuted; }
    }

    private void OnEnable()
    {
    }

    private void Start()
    {
        _isMuted = Singleton<ProfileManager>.Instance.GetData(ProfileData.MutedSound) == 1;
    }
    /// <summary>
    /// Sources are registered only when a level loads. A scene active before any load has no sounds
    /// until then.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        RegisterSceneSfxs();
    }

    /// <summary>
    /// Register 2d sfx specific to each scene
    /// </summary>
    private void RegisterSceneSfxs()
    {
        // Clearing first drops the sources of the previous scene, which have been destroyed.
        _sfxsInScene.Clear();

        GameObject sfxContainer = GameObject.FindGameObjectWithTag(_sfxContainerTag);
        // A scene without a container has no sounds, and Play does nothing there.
        if (sfxContainer == null)
        {
            return;
        }
        // Passing true also picks up sources on inactive children.
        AudioSource[] audioSources = sfxContainer.GetComponentsInChildren<AudioSource>(true);
        int audioSourceCount = audioSources.Length;
        for (int i = 0; i < audioSourceCount; i++)
        {
            // Add throws on a duplicate name, which stops registration of the rest.
            _sfxsInScene.Add(audioSources[i].name, audioSources[i]);
        }
    }

    /// <summary>
    /// Toggle the sfx mute. When muted, all sounds are stopped.
    /// </summary>
    public void ToggleMute()
    {
        // Unmuting does not replay anything that was stopped.
        _isMuted = !_isMuted;

        if (_isMuted)
        {
            StopAllSounds();
        }
    }

    /// <summary>
    /// Play a new sfx
    /// </summary>
    /// <param name="audioName">Name of the sound in the scene sfx list</param>
    public void Play(string audioName, bool forcePlay = false)
    {
        // Unknown names are ignored. Without forcePlay, a sound that is already playing is not
        // restarted.
        if (_isMuted)
        {
            return;
        }
        AudioSource sfxFound = null;
        if (_sfxsInScene.TryGetValue(audioName, out sfxFound))
        {
            if (!sfxFound.isPlaying || forcePlay)
            {
                sfxFound.volume = _globalVolume;
                sfxFound.Play();
            }
        }
    }

    /// <summary>
    /// Stop a sfx if it was playing
    /// </summary>
    /// <param name="audioName">Name of the sound in the scene sfx list</param>
    public void Stop(string audioName)
    {
        AudioSource sfxFound = null;
        // Stop works even while muted.
        if (_sfxsInScene.TryGetValue(audioName, out sfxFound) && sfxFound.isPlaying)
        {
            sfxFound.Stop();
        }
    }

    public void StopAllSounds()
    {
        foreach (AudioSource audioSource in _sfxsInScene.Values)
        {
            audioSource.Stop();
        }
    }
}
