/*
 * Trigger detector that reports the chests and bonuses the player touches to ChestsController
 * through Action delegates wired in Start. It also collects bonuses on contact. It subscribes to
 * the player's death event, taking the controller from a parent when PlayerController has none,
 * and destroys itself on death.
 */
using UnityEngine;
using System;

public class PlayerChecker : MonoBehaviour {

	public Action<Chest> addObjectEvent;
	public Action<Chest> removeObjectEvent;
	public Action<Bonus> addBonusEvent;
	public Action<Bonus> removeBonusEvent;

	private bool isActive = true;

	void Start () {
		if(ChestsController.Instance){
			addObjectEvent += ChestsController.Instance.AddObject;
			removeObjectEvent += ChestsController.Instance.RemoveObject;
			addBonusEvent += ChestsController.Instance.AddBonusObject;
			removeBonusEvent += ChestsController.Instance.RemoveBonusObject;
		}
		if(PlayerController.Instance != null) {
			if(PlayerController.Instance.personController == null) {
				Invector.CharacterController.vThirdPersonController c = GetComponentInParent<Invector.CharacterController.vThirdPersonController> ();
				if(c)
					PlayerController.Instance.personController = c;
			}
			if(PlayerController.Instance.personController != null)
				PlayerController.Instance.personController.onDead.AddListener(DestroyChecker);
		}
	}

	/// <summary>
	/// Unhooks from onDead before destroying itself, and clears isActive so trigger entries are
	/// ignored until Destroy takes effect at the end of the frame.
	/// </summary>
	private void DestroyChecker(GameObject obj){
		if(PlayerController.Instance != null)
			PlayerController.Instance.personController.onDead.RemoveListener(DestroyChecker);
		isActive = false;
		Destroy (gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if (!isActive)
			return;

		// Bonuses are collected on entry rather than reported. A collider that has both components
		// is treated as a bonus here.
		if (other.GetComponent<Bonus>()) {
			other.GetComponent<Bonus>().AddBonus();
		} else if (other.GetComponent<Chest>()) {
			Chest chest = other.GetComponent<Chest> ();
			// Only closed chests are reported on entry.
			if (addObjectEvent != null && chest.state == ChestState.CLOSE)
				addObjectEvent (chest);
		}
	}

	void OnTriggerExit(Collider other)
	{
		// Exit skips the isActive and chest-state checks, so every chest that leaves the trigger
		// is reported. A collider with both components counts as a chest here.
		if (removeObjectEvent != null && other.GetComponent<Chest> ())
			removeObjectEvent (other.GetComponent<Chest> ());
		else if (removeBonusEvent != null && other.GetComponent<Bonus> ())
			removeBonusEvent (other.GetComponent<Bonus> ());
	}
}
