/*
 * Shows a button as up, down or disabled by activating one of three objects. FS/BD press and DF/BU
 * release, and they ignore input while disabled. Only BD plays a sound.
 */
using UnityEngine;

public class RayCastGUIButtonScript: MonoBehaviour {

public GameObject ButtonUpState;
public GameObject ButtonDownState;
public GameObject ButtonDisabledState;

protected bool disabled = false;

void Awake () {

	baseAwake();

	}

/// <summary>
/// Subclasses override this to run their setup, because Awake itself is private and not virtual.
/// </summary>
virtual protected void baseAwake () {

	}


virtual public void FS () {

	if (disabled)
		return;

	ButtonUpState.SetActive(false);
	ButtonDownState.SetActive(true);

	}

virtual public void DF () {

	if (disabled)
		return;

	ButtonDownState.SetActive(false);
	ButtonUpState.SetActive(true);

	}

virtual public void BD () {

	if (disabled)
		return;
	
	ButtonUpState.SetActive(false);
	ButtonDownState.SetActive(true);
		
	SoundManagerScript.INSTANCE.PlaySound(SoundManagerScript.Sound.ButtonSound2, 1.0f);

	}

virtual public void BU () {

	if (disabled)
		return;

	ButtonDownState.SetActive(false);
	ButtonUpState.SetActive(true);

	}

virtual public void Disable () {

	disabled = true;

	ButtonUpState.SetActive(false);
	ButtonDownState.SetActive(false);
	ButtonDisabledState.SetActive(true);

	}

virtual public void Enable () {

	disabled = false;

	ButtonDisabledState.SetActive(false);
	ButtonDownState.SetActive(false);
	ButtonUpState.SetActive(true);

	}

/// <summary>
/// Also calls Enable, so a button hidden while disabled comes back usable in the up state.
/// </summary>
virtual public void Show () {

	gameObject.SetActive(true);
	Enable ();

	}


virtual public void Hide () {

	gameObject.SetActive(false);

	}

virtual public bool IsDisabled {
	get {
		return disabled;
		}
	}

}
