/*
 * Hooks for UI button events that play the click and hover sounds, forcing playback so a sound
 * restarts even if it is already playing.
 */
using UnityEngine;

public class ButtonSounds : MonoBehaviour
{
    private const string _buttonClickSfx = "UIButtonClick";
    private const string _pointerOverSfxName = "UIButtonOver";

    public void PlaySoundButtonClick()
    {
        Singleton<SfxManager>.Instance.Play(_buttonClickSfx, true);
    }

    public void PlaySoundPointerOver()
    {
        Singleton<SfxManager>.Instance.Play(_pointerOverSfxName, true);
    }
}
