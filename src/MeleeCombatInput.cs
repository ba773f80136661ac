/*
 * Loads a stored joystick sensitivity, pushes it to the joystick and a settings slider, and keeps
 * both in step as the slider moves or the button toggles between zero and one.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class MeleeCombatInput : MonoBehaviour {

	public GameIntreface gameInterface;
	public Joystick joystick;

	private float sensitivity;

	void Awake()
	{
		// Seeds the preference with 0.5 on first run so later reads find a value.
		if(!PlayerPrefs.HasKey("sensitivity"))
		{
			PlayerPrefs.SetFloat ("sensitivity", 0.5f);
			sensitivity = 0.5f;
		}
		else
		{
			sensitivity = PlayerPrefs.GetFloat("sensitivity", 0.5f);
		}
		if(gameInterface && joystick) {
			// The slider's listener fires only when the value changes, so the joystick is set here.
			joystick.sensitivity = sensitivity;
			if(gameInterface.SensitivitySlider) {
				gameInterface.SensitivitySlider.onValueChanged.AddListener(SetSensivityBySlider);
				gameInterface.SensitivitySlider.value = sensitivity;
			}
			if(gameInterface.SensitivityButton) {
				gameInterface.SensitivityButton.onClick.AddListener (SetSensivity);
			}
		}
	}

	/// <summary>
	/// Clamps to the 0..1 range and saves the value, so the preference is written whenever the
	/// slider changes.
	/// </summary>
	private void SetSensivityBySlider(float value){
		sensitivity = Mathf.Clamp01 (value);
		PlayerPrefs.SetFloat ("sensitivity", sensitivity);
		if(joystick) {
			joystick.sensitivity = sensitivity;
		}
	}

	private void SetSensivity(){
		// Any positive value turns sensitivity off (0.3 becomes 0), and zero turns it fully on
		// (1). Saving happens only through the slider listener, so without a slider the toggle is
		// not stored.
		sensitivity = (sensitivity > 0f) ? 0f : 1f;
		if(gameInterface.SensitivitySlider) {
			gameInterface.SensitivitySlider.value = sensitivity;
		}
		if(joystick) {
			joystick.sensitivity = sensitivity;
		}
	}

	void Start() {
		// Switches Invector input to mobile mode in Start, after every Awake has run.
		Invector.vInput.instance.inputDevice = Invector.InputDevice.Mobile;
	}
}
