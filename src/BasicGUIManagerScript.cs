/*
 * Runs one shared modal panel that can show a message box, a dialog with up to three buttons, a
 * buttonless label or a copy of a model. Each show call activates the panel and sends it "Go". It
 * switches raycast input to the 2D GUI camera and records whether to switch back, then lays the
 * panel out with SetSize. HideLabel and the three button handlers close it the same way: destroy
 * any shown model, hide the panel, restore the 3D camera if this panel left it, then send the
 * stored response to the stored sender with a button code. INSTANCE is only set in Awake, so
 * callers cannot use it earlier.
 */
using UnityEngine;

public class BasicGUIManagerScript : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; the button scripts reach the panel only through this, and the last
	/// manager to wake replaces any earlier one.
	/// </summary>
	public static BasicGUIManagerScript INSTANCE;
	
	public GameObject MessageUnit;
	
	public BasicGUIBtnScript LeftButton;
	public BasicGUIBtnScript RightButton;
	public BasicGUIBtnScript MiddleButton;
	
	public TextMesh MessageTextObject;
	
	public Transform BG;
	public Transform ContentCentre;
	
	protected bool showing;
	
	/// <summary>
	/// Callback target and method name for closing; a null sender or an empty response means no
	/// message is sent.
	/// </summary>
	protected GameObject eventSender;
	protected string eventResponse;
	
	/// <summary>
	/// Set only when a show call finds input on the 3D camera. A show call over an already open
	/// panel leaves it as it was, so the first opener's choice is kept until a close clears it.
	/// </summary>
	protected bool returnTo3D;
	
	/// <summary>
	/// Seconds left before a label hides itself; zero or less means no automatic close.
	/// </summary>
	protected float curTimer;
	
	/// <summary>
	/// The copy made by ShowModel; every close path and the next ShowModel destroy it, so at most
	/// one exists.
	/// </summary>
	protected GameObject showingModel;
	
	/// <summary>
	/// Layer index looked up by name once; ShowModel puts each copy on this layer.
	/// </summary>
	protected int gui2DLayer;
	
	void Awake () {
		INSTANCE = this;

		gui2DLayer = LayerMask.NameToLayer("2DGUI");
	}
	
	void Start () {
		// The panel starts hidden until one of the show calls activates it.
		MessageUnit.SetActive(false);
	}
	
	void Update () {
		// Counts down only after ShowLabel set a positive duration; e.g. duration 2 closes the
		// label on the first frame where about 2 seconds have passed.
		if (curTimer > 0) {
			curTimer -= Time.deltaTime;
			if (curTimer <= 0) {
				HideLabel();
			}
		}
	}
	
	/// <summary>
	/// A single-button box: only the middle button shows, captioned textDisplay, so closing it goes
	/// through MiddleButtonBU and sends code 1.
	/// </summary>
	public void MessageBox(string message, GameObject sender = null, string response = "", string textDisplay = "OK", float ySize = 4.5f) {
		
		showing = true;
		
		MessageUnit.SetActive(true);
		
		MessageUnit.SendMessage("Go");
		
		LeftButton.Hide();
		
		RightButton.Hide();
		
		MiddleButton.Show();
		
		MessageTextObject.text = message;
		
		MiddleButton.SetText(textDisplay);
		
		// A timed label that this box replaces no longer hides it.
		curTimer = 0;
		
		eventSender = sender;
		eventResponse = response;
		
		// Records a return only when input is still on the 3D camera, so a box opened over another
		// does not lose the first box's need to switch back.
		if (!RayCastInputManagerScript.INSTANCE.Using2DCam) {
			returnTo3D = true;
		}
		
		// Switching also blocks input for 0.2 seconds, so the click that opened the box cannot
		// reach its buttons.
		RayCastInputManagerScript.INSTANCE.Use2DCamera();
		
		
		SetSize(ySize);
	}
	
	/// <summary>
	/// An empty caption hides that button; by default left and right show and middle is hidden. On
	/// close the codes sent are left 0, middle 1 and right 2.
	/// </summary>
	public void DialogBox(string message, GameObject sender = null, string response = "", string leftText = "Cancel", string rightText = "OK", string middleText = "", float ySize = 4.5f) {
		
		showing = true;
		
		MessageUnit.SetActive(true);
		
		MessageUnit.SendMessage("Go");
		
		MessageTextObject.text = message;
		
		curTimer = 0;
		
		if (leftText != string.Empty) {
			LeftButton.Show();
			LeftButton.SetText(leftText);
		}
		else {
			LeftButton.Hide();
		}
		
		if (rightText != string.Empty) {
			RightButton.Show();
			RightButton.SetText(rightText);
		}
		else {
			RightButton.Hide();
		}
		
		if (middleText != string.Empty) {
			MiddleButton.Show();
			MiddleButton.SetText(middleText);
		}
		else {
			MiddleButton.Hide();
		}
		
		eventSender = sender;
		eventResponse = response;
		
		if (!RayCastInputManagerScript.INSTANCE.Using2DCam) {
			returnTo3D = true;
		}
		
		RayCastInputManagerScript.INSTANCE.Use2DCamera();
		
		
		SetSize(ySize);
	}
	
	
	
	/// <summary>
	/// Shows no buttons; the default duration of -1 keeps the label up until HideLabel is called,
	/// and a positive duration lets Update close it.
	/// </summary>
	public void ShowLabel(string message, GameObject sender = null, string response = "", float duration = -1, float ySize = 4.5f) {
		
		showing = true;
		
		MessageUnit.SetActive(true);
		
		MessageUnit.SendMessage("Go");
		
		LeftButton.Hide();
		
		RightButton.Hide();
		
		MiddleButton.Hide();
		
		curTimer = duration;
		
		MessageTextObject.text = message;
		
		eventSender = sender;
		eventResponse = response;
		
		if (!RayCastInputManagerScript.INSTANCE.Using2DCam) {
			returnTo3D = true;
		}
		
		RayCastInputManagerScript.INSTANCE.Use2DCamera();
		
		
		SetSize(ySize);
	}
	
	/// <summary>
	/// The close path for labels; it sends code 0, the same code as the left button.
	/// </summary>
	public void HideLabel() {
		
		if (showingModel != null) {
			Destroy(showingModel);
			showingModel = null;
		}
		
		showing = false;
		
		MessageUnit.SetActive(false);
		
		if (returnTo3D) {
			RayCastInputManagerScript.INSTANCE.Use3DCamera();
			returnTo3D = false;
		}
		
		// DontRequireReceiver means a sender without a method of that name is skipped without an
		// error.
		if (eventSender != null && eventResponse != string.Empty) {
			
			eventSender.SendMessage(eventResponse, 0, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	
	/// <summary>
	/// Clears the text and places a copy of obj at ContentCentre. Captions work as in DialogBox,
	/// but all three buttons default to hidden.
	/// </summary>
	public void ShowModel(GameObject obj, GameObject sender = null, string response = "", string leftButtonText = "", string middleButtonText = "", string rightButtonText = "", float ySize = 4.5f) {
		showing = true;
		
		MessageUnit.SetActive(true);
		
		MessageUnit.SendMessage("Go");
		
		MessageTextObject.text = string.Empty;
		
		curTimer = 0;
		
		if (leftButtonText == string.Empty) {
			LeftButton.Hide();
		}
		else {
			LeftButton.Show();
			LeftButton.SetText(leftButtonText);
		}
		
		if (rightButtonText == string.Empty) {
			RightButton.Hide();
		}
		else {
			RightButton.Show();
			RightButton.SetText(rightButtonText);
		}
		
		if (middleButtonText == string.Empty) {
			MiddleButton.Hide();
		}
		else {
			MiddleButton.Show();
			MiddleButton.SetText(middleButtonText);
		}
		
		if (showingModel != null) {
			Destroy(showingModel);
			showingModel = null;
		}
		
		showingModel = (GameObject)Instantiate(obj, ContentCentre.position, ContentCentre.rotation);
		
		showingModel.layer = gui2DLayer;
		
		// Parenting after placement keeps the copy at ContentCentre's pose and lets it follow
		// later SetSize moves.
		showingModel.transform.parent = ContentCentre;
		
		
		
		eventSender = sender;
		eventResponse = response;
		
		if (!RayCastInputManagerScript.INSTANCE.Using2DCam) {
			returnTo3D = true;
		}
		
		RayCastInputManagerScript.INSTANCE.Use2DCamera();
		
		SetSize(ySize);
	}
	
	
	
	/// <summary>
	/// The callback is sent last, after the panel is hidden and the camera restored, so the
	/// receiver finds the panel closed and can open a new one.
	/// </summary>
	public void LeftButtonBU() {
		
		if (showingModel != null) {
			Destroy(showingModel);
			showingModel = null;
		}
		
		MessageUnit.SetActive(false);
		
		if (returnTo3D) {
			RayCastInputManagerScript.INSTANCE.Use3DCamera();
			returnTo3D = false;
		}
		
		showing = false;
		
		if (eventSender != null && eventResponse != string.Empty) {
			eventSender.SendMessage(eventResponse, 0, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void RightButtonBU() {
		
		if (showingModel != null) {
			Destroy(showingModel);
			showingModel = null;
		}
		
		MessageUnit.SetActive(false);
		
		if (returnTo3D) {
			RayCastInputManagerScript.INSTANCE.Use3DCamera();
			returnTo3D = false;
		}
		
		showing = false;
		
		if (eventSender != null && eventResponse != string.Empty) {
			// The right button reports code 2.
			eventSender.SendMessage(eventResponse, 2, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void MiddleButtonBU() {
		
		if (showingModel != null) {
			Destroy(showingModel);
			showingModel = null;
		}
		
		MessageUnit.SetActive(false);
		
		if (returnTo3D) {
			RayCastInputManagerScript.INSTANCE.Use3DCamera();
			returnTo3D = false;
		}
		
		showing = false;
		
		if (eventSender != null && eventResponse != string.Empty) {
			// The middle button reports code 1.
			eventSender.SendMessage(eventResponse, 1, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	/// <summary>
	/// Changes only the text; buttons, timer and callback stay as they are.
	/// </summary>
	public void ModifyLabelContent(string newMessage) {
		MessageTextObject.text = newMessage;
	}
	
	
	public bool Showing {
		get {
			return showing;
		}
	}
	
	
	
	
	/// <summary>
	/// Lays the panel out for height ySize. Buttons go to y = -(ySize - 2.5)/2 and the background
	/// is scaled to ySize. The content sits halfway between messageDist and 1.5 above the buttons.
	/// For the default 4.5: buttons at -1, messageDist 1, buttonDist 0.5, content centre 0.75.
	/// </summary>
	protected void SetSize(float ySize) {
		
		Transform pos = LeftButton.transform;
		
		pos.localPosition = new Vector3(pos.localPosition.x, - (ySize - 2.5f) * 0.5f, pos.localPosition.z);
		
		pos = RightButton.transform;
		
		pos.localPosition = new Vector3(pos.localPosition.x, - (ySize - 2.5f) * 0.5f, pos.localPosition.z);
		
		pos = MiddleButton.transform;
		
		pos.localPosition = new Vector3(pos.localPosition.x, - (ySize - 2.5f) * 0.5f, pos.localPosition.z);
		
		BG.localScale = new Vector3(BG.localScale.x, ySize, BG.localScale.z);
		
		float messageDist = (ySize - 2.5f) * 0.5f;
		
		float buttonDist = - messageDist + 1.5f;
		
		ContentCentre.localPosition = new Vector3(ContentCentre.localPosition.x, messageDist + (buttonDist - messageDist) * 0.5f, ContentCentre.localPosition.z);
		
		// The message text uses the same centre, so text and model share one spot.
		MessageTextObject.transform.localPosition = ContentCentre.localPosition;
	}
}
