/*
 * Turns mouse and touch input into messages sent to whatever collider a ray from the active camera
 * hits. BD is sent on press and BU on release. FS is sent when a held pointer moves onto a new
 * object, DF when it leaves its focus. In 2D mode the ray comes from the child camera, otherwise
 * from the main camera. Switching modes blocks input for 0.2 s, and Disable stops all processing.
 */
using UnityEngine;
using System.Collections;

public class RayCastInputManagerScript : MonoBehaviour {
	
	public static RayCastInputManagerScript INSTANCE;
	
	protected ArrayList focusObjects;
	/// <summary>
	/// Finger ID to the object that finger currently rests on, or null after it slides off every
	/// collider.
	/// </summary>
	protected Hashtable touchFocuses;
	protected GameObject mouseFocus;
	
	protected float delayTimer;
	
	protected Camera guiCam;
	
	protected Camera main;
	
	protected bool use2DCamera;
	
	protected bool isDisabled;
	
	protected bool usingPC = true;
	
	void Awake () {
		INSTANCE = this;
		
		// The first Camera on this object or its children.
		guiCam = (Camera)transform.GetComponentInChildren(typeof(Camera));
		
		main = Camera.main;
	}
	
	void Start () {
		touchFocuses = new Hashtable();
		
		// Mouse handling runs only off iOS and Android; touches are read on every platform.
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
			usingPC = true;
		}
		else {
			usingPC = false;
		}
	}
	
	void Update () {
		if (isDisabled) {return;}
		
		// During a delay the whole frame is dropped, releases included, so a BU in that window
		// never arrives.
		if (delayTimer > 0) {
			delayTimer -= Time.deltaTime;
			
			return;
		}
		
		RaycastHit hit;
		
		hit = new RaycastHit();
		
		Camera theCamera = use2DCamera ? guiCam : main;
		
		if (usingPC) {
			Ray ray = theCamera.ScreenPointToRay(Input.mousePosition);
			
			// BU goes to whatever is under the pointer at release, which need not be the object
			// that got BD.
			if (Input.GetMouseButtonUp(0)) {
				if (Physics.Raycast(ray, out hit)) {
					
					GameObject obj = hit.transform.gameObject;
					
					obj.SendMessage("BU", SendMessageOptions.DontRequireReceiver);
				}
				
				mouseFocus = null;
			}
			else if (Input.GetMouseButtonDown(0)) {
				
				if (Physics.Raycast(ray, out hit)) {
					GameObject obj = hit.transform.gameObject;
					
					mouseFocus = obj;
					
					mouseFocus.SendMessage("BD", SendMessageOptions.DontRequireReceiver);
				}
				
			}
			else if (Input.GetMouseButton(0)) {
				if (Physics.Raycast(ray, out hit)) {
					GameObject obj = hit.transform.gameObject;
					
					// On a focus change the old focus gets DF before the new one gets FS.
					if (obj != mouseFocus) {
						if (mouseFocus != null) {
							mouseFocus.SendMessage("DF", SendMessageOptions.DontRequireReceiver);
						}
						
						mouseFocus = obj;
						
						obj.SendMessage("FS", SendMessageOptions.DontRequireReceiver);
					}
				}
				else {
					if (mouseFocus != null) {
						mouseFocus.SendMessage("DF", SendMessageOptions.DontRequireReceiver);
					}
					
					mouseFocus = null;
				}
			}
		}
		
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			
			Ray ray = theCamera.ScreenPointToRay(touch.position);
			
			if (touch.phase.Equals(TouchPhase.Began)) {
				if (Physics.Raycast(ray, out hit)) {
					GameObject obj = hit.transform.gameObject;
					
					// Removing first matters because Hashtable.Add throws on a key that already
					// exists.
					if (touchFocuses.ContainsKey(touch.fingerId)) {
						touchFocuses.Remove(touch.fingerId);
					}
					
					touchFocuses.Add(touch.fingerId, obj);
					
					obj.SendMessage("BD", SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (touch.phase.Equals(TouchPhase.Ended) || touch.phase.Equals(TouchPhase.Canceled)) {
				if (Physics.Raycast(ray, out hit)) {
					GameObject obj = hit.transform.gameObject;
					
					obj.SendMessage("BU", SendMessageOptions.DontRequireReceiver);
				}
				
				// The finger's entry is dropped even when the release ray hits nothing.
				touchFocuses.Remove(touch.fingerId);
			}
			else if (touch.phase.Equals(TouchPhase.Moved) || touch.phase.Equals(TouchPhase.Stationary)) {
				if (Physics.Raycast(ray, out hit)) {
					GameObject obj = hit.transform.gameObject;
					
					// The Hashtable indexer gives null for a missing key, so a finger whose press
					// hit nothing gets its first FS here.
					if (obj != (GameObject)touchFocuses[touch.fingerId]) {
						if (touchFocuses[touch.fingerId] != null) {
							((GameObject)touchFocuses[touch.fingerId]).SendMessage("DF", SendMessageOptions.DontRequireReceiver);
						}
						
						touchFocuses[touch.fingerId] = obj;
						
						obj.SendMessage("FS", SendMessageOptions.DontRequireReceiver);
					}
				}
				else {
					if (touchFocuses[touch.fingerId] != null) {
						((GameObject)touchFocuses[touch.fingerId]).SendMessage("DF", SendMessageOptions.DontRequireReceiver);
					}
					
					touchFocuses[touch.fingerId] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces any remaining delay instead of adding to it.
	/// </summary>
	public void InputDelay(float delayTime) {
		delayTimer = delayTime;
	}
	
	public void Use2DCamera() {
		InputDelay(0.2f);
		
		use2DCamera = true;
	}
	
	public void Use3DCamera() {
		InputDelay(0.2f);
		
		use2DCamera = false;
	}
	
	public bool Using2DCam {
		get {
			return use2DCamera;
		}
	}
	
	public void Disable() {
		isDisabled = true;
	}
	
	public void Enable() {
		isDisabled = false;
	}
	
	public bool IsDisabled {
		get {
			return isDisabled;
		}
	}
}
