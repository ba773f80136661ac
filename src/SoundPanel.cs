/*
 * Drives a sound and music settings panel: slider changes and button clicks go out through Action
 * events, while the button sprites show whether each channel is on. Awake hooks up the sliders and
 * buttons, shows both channels as on, and fills the license text. Clicking a button flips its
 * channel between zero and full volume.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SoundPanel : MonoBehaviour {

	public Action<float> setSoundVolumeEvent;
	public Action<float> setMusicVolumeEvent;
	public Action clickSoundButtonEvent;
	public Action clickMusicButtonEvent;

	[Header("Sliders")]
	public Slider SoundSlider;
	public Slider MusicSlider;

	[Header("Sound")]
	public Button SoundButton;
	public Image SoundButtonImage;
	public Sprite SoundOn;
	public Sprite SoundOff;

	[Header("Music")]
	public Button MusicButton;
	public Image MusicButtonImage;
	public Sprite MusicOn;
	public Sprite MusicOff;

	private bool isSound;
	private bool isMusic;

	[Header("License")]
	public Text licenseText;
	[Multiline] public string license = string.Empty;

	void Awake(){
		if(SoundSlider)
			SoundSlider.onValueChanged.AddListener(SetSoundVolume);
		if(MusicSlider)
			MusicSlider.onValueChanged.AddListener(SetMusicVolume);
		if(SoundButton)
			SoundButton.onClick.AddListener(ClickSoundButton);
		if(MusicButton)
			MusicButton.onClick.AddListener(ClickMusicButton);
		// Both icons start as on whatever the slider values are, until a slider change or a
		// SetSoundButton or SetMusicButton call updates them.
		SetMusicButton(true);
		SetSoundButton(true);

		if(licenseText && license.Length > 0){
			license = license.Trim();
			licenseText.text = license;
		}
	}

	void SetSoundVolume(float volume){
		if(setSoundVolumeEvent != null)
			setSoundVolumeEvent (volume);

		// Any volume above zero counts as on, so 0.01 shows the SoundOn sprite.
		SetSoundButton (volume > 0f);
	}

	void SetMusicVolume(float volume){
		if(setMusicVolumeEvent != null)
			setMusicVolumeEvent (volume);

		SetMusicButton (volume > 0f);
	}

	public void SetSoundButton(bool isSoundOn){
		isSound = isSoundOn;
		if(SoundButtonImage){
			// If SoundOn is unassigned, the Off sprite is shown even when sound is on.
			if(isSound && SoundOn)
				SoundButtonImage.sprite = SoundOn;
			else if(SoundOff)
				SoundButtonImage.sprite = SoundOff;
		}
	}

	public void SetMusicButton(bool isMusicOn){
		isMusic = isMusicOn;
		if(MusicButtonImage){
			if(isMusic && MusicOn)
				MusicButtonImage.sprite = MusicOn;
			else if(MusicOff)
				MusicButtonImage.sprite = MusicOff;
		}
	}

	/// <summary>
	/// Setting the slider value also runs SetSoundVolume when the value changes, so
	/// setSoundVolumeEvent can be raised twice for one call.
	/// </summary>
	public void SetSoundSlider(float volume){
		if(SoundSlider)
			SoundSlider.value = volume;
		if(setSoundVolumeEvent != null)
			setSoundVolumeEvent(volume);
	}

	public void SetMusicSlider(float volume){
		if(MusicSlider)
			MusicSlider.value = volume;
		if(setMusicVolumeEvent != null)
			setMusicVolumeEvent (volume);
	}

	public void ClickSoundButton(){
		isSound = !isSound;
		SetSoundButton (isSound);
		// Turning sound back on restores full volume 1, not the previous slider value.
		SetSoundSlider(!isSound ? 0f : 1f);
		if(clickSoundButtonEvent != null)
			clickSoundButtonEvent();
	}

	public void ClickMusicButton(){
		isMusic = !isMusic;
		SetMusicButton (isMusic);
		// Same flow as ClickMusicButton's sound counterpart: icon first, then slider and volume
		// event, then the click event.
		SetMusicSlider(!isMusic ? 0f : 1f);
		if(clickMusicButtonEvent != null)
			clickMusicButtonEvent();
	}

}
