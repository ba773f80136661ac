/*
 * Keeps sound and music volumes in PlayerPrefs under "sound" and "music", defaulting to 1. Awake
 * loads them. Start subscribes to soundPanel and pushes the loaded values into its sliders and
 * buttons. Each slider change is stored at once. Playing a sound only logs its type and the sound
 * volume.
 */
using UnityEngine;

/// <summary>
/// Громкость звуков и музыки (из SoundPanel, хранится в PlayerPrefs). Звук здесь только пишется в лог.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    public SoundPanel soundPanel;

    [Header("Volumes:")]
    public float soundVolume = 1f;
    public float musicVolume = 1f;

    private void Awake()
    {
        Instance = this;
        soundVolume = PlayerPrefs.GetFloat("sound", 1f);
        musicVolume = PlayerPrefs.GetFloat("music", 1f);
    }

    private void Start()
    {
        // Without a panel, the volumes still load, but nothing here changes them afterwards.
        if (!soundPanel)
            return;
        soundPanel.setSoundVolumeEvent += SetSoundVolume;
        soundPanel.setMusicVolumeEvent += SetMusicVolume;
        soundPanel.clickSoundButtonEvent += PlayClick;
        soundPanel.clickMusicButtonEvent += PlayClick;
        soundPanel.SetSoundSlider(soundVolume);
        soundPanel.SetMusicSlider(musicVolume);
        // A button shows as on for any volume above 0.
        soundPanel.SetSoundButton(soundVolume > 0f);
        soundPanel.SetMusicButton(musicVolume > 0f);
    }

    private void SetSoundVolume(float volume)
    {
        soundVolume = volume;
        PlayerPrefs.SetFloat("sound", volume);
    }

    private void SetMusicVolume(float volume)
    {
        musicVolume = volume;
        PlayerPrefs.SetFloat("music", volume);
    }

    private void PlayClick()
    {
        PlayOneShotSound(SoundType.CLICK);
    }

    public void PlaySound(SoundType type)
    {
        Debug.Log("[sound] play " + type + " volume " + soundVolume);
    }

    public void PlayOneShotSound(SoundType type)
    {
        Debug.Log("[sound] one shot " + type + " volume " + soundVolume);
    }
}
