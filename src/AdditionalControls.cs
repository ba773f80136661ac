using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using System.Linq;

/// <summary>
/// configurable alternative controls/
/// Changes a given virtual axis from the CrossPlatformInputManager to be controlled by these configurable buttons.
/// </summary>
public class AdditionalControls : MonoBehaviour
{
	public enum ControlsOption
	{
		Both,
		OnlyForward,
		OnlyBackward
	}

	public string axisName = "Forward";                               // The name of the axis we are changing.
	ControlsButton forwardButton;
	ControlsButton backwardButton;
	public ControlsButton sprintButton;
	public AdditionalControls.ControlsOption controlsToUse;
	public float axisValue;
	bool m_UseForward;													// is the buttons for this axis active
	bool m_UseBackward;
	UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis m_ForwardVirtualAxis;                           // The virtual axis as it appears in the Cross Platform Input Manager.


	void OnEnable()
	{
		var buttons = GetComponentsInChildren<ControlsButton>();

		// First throws when no child ControlsButton has the matching forward flag, so at least one
		// forward and one backward button must sit under this object.
		forwardButton = buttons.First(o => o.forward == true);
		backwardButton = buttons.First(o => o.forward == false);
		CreateVirtualAxis();
	}



	// putting the the given value into the virtual axis.
	void UpdateVirtualAxis(float value)
	{
		if (m_ForwardVirtualAxis != null)
			CrossPlatformInputManager.SetAxis(m_ForwardVirtualAxis.name, value);
	}


	// create centralized virtual axis..
	void CreateVirtualAxis()
	{
		m_UseForward = controlsToUse == ControlsOption.Both || controlsToUse == ControlsOption.OnlyForward;
		m_UseBackward = controlsToUse == ControlsOption.Both || controlsToUse == ControlsOption.OnlyBackward;

		// An axis already registered under this name is unregistered first, so the registration
		// below does not collide with it.
		if (CrossPlatformInputManager.AxisExists(axisName))
			CrossPlatformInputManager.UnRegisterVirtualAxis(axisName);

		if (m_ForwardVirtualAxis != null)
			m_ForwardVirtualAxis.Remove();

		m_ForwardVirtualAxis = new UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.VirtualAxis(axisName, true);
		CrossPlatformInputManager.RegisterVirtualAxis(m_ForwardVirtualAxis);

		forwardButton.gameObject.SetActive(m_UseForward);
		backwardButton.gameObject.SetActive(m_UseBackward);


		if (m_UseForward)
		{
			forwardButton.PointerDown += CheckButton;
			forwardButton.PointerEnter += CheckButton;
			forwardButton.PointerExit += UncheckButton;
			forwardButton.PointerUp += UncheckButton;

			if(sprintButton)
			{
				sprintButton.PointerDown += CheckButton;
				sprintButton.PointerUp += UncheckButton;
			}
		}
		if (m_UseBackward)
		{
			backwardButton.PointerDown += CheckButton;
			backwardButton.PointerEnter += CheckButton;
			backwardButton.PointerExit += UncheckButton;
			backwardButton.PointerUp += UncheckButton;
		}

	}


	/// <summary>
	/// Relies on OnEnable having created the axis; after this the field is null until the next
	/// OnEnable.
	/// </summary>
	void OnDisable()
	{
		// remove the virtual axis from the cross platform input
		m_ForwardVirtualAxis.Remove();
		CrossPlatformInputManager.UnRegisterVirtualAxis(axisName);
		m_ForwardVirtualAxis = null;
	}

	void UncheckButton(PointerEventData data, ControlsButton button)
	{
		// With the opposite button still held, releasing forward leaves the axis at -1 and releasing
		// backward leaves it at 1; otherwise release returns it to 0.
		bool buttonControlled = ((button.forward && backwardButton.active) || (!button.forward && forwardButton.active));

		if (buttonControlled)
		{
			UpdateVirtualAxis(!button.forward ? 1f : -1f);
			return;
		}

		UpdateVirtualAxis(0);
	}

	void CheckButton(PointerEventData data, ControlsButton button)
	{
		// Press or drag-in on a forward-flagged button (the sprint button included) gives 1, any
		// other gives -1.
		UpdateVirtualAxis(!button.forward ? -1f : 1f);
	}

	void Update()
	{
		// Mirrors the current axis every frame so it can be watched in the inspector.
		axisValue = CrossPlatformInputManager.GetAxis(axisName);
	}
}
