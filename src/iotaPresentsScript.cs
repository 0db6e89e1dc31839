/*
 * Runs a splash sequence drawn with immediate-mode GUI: state 0 shows background and logo for
 * PresentTime seconds, state 1 fades both out over FadeTime, state 2 draws nothing. GameManager's
 * Presented flag makes later loads start in state 2, while the first showing holds input off for
 * 2.5 seconds.
 */
using UnityEngine;

public class iotaPresentsScript : MonoBehaviour {
	public int State = 0;
	public float PresentTime = 2.0f;
	public float FadeTime = 0.5f;
	
	public Texture2D PresentBg;
	public Texture2D PresentLogo;
	protected Rect presentLogoRect;
	
	protected float curTimer;
	
	// Use this for initialization
	void Awake () {
		// PresentLogo must be assigned before Awake. Halving by shifts centres it: a 1920-wide
		// screen and 256-wide logo give x = 960 − 128 = 832.
		presentLogoRect = new Rect(
			(Screen.width>>1) - (PresentLogo.width>>1), 
			(Screen.height>>1) - (PresentLogo.height>>1),
			PresentLogo.width,
			PresentLogo.height
		);
		
	}
	void Start(){
		if (GameManager.GetInstance().Presented) State = 2;
		else
			RayCastInputManagerScript.INSTANCE.InputDelay(2.5f);

	}
	
	// Update is called once per frame
	void Update () {
		switch(State){
			case 0:
				curTimer += Time.deltaTime;
				if (curTimer >= PresentTime){
					State = 1;
					curTimer = 0.0f;
				}
				break;
			case 1:
				curTimer += Time.deltaTime;
				if (curTimer >= FadeTime){
					State = 2;
					curTimer = 0.0f;
					// Set only once the fade ends, so leaving early shows the splash again next
					// time.
					GameManager.GetInstance().Presented = true;
				}
				break;
		}
	}
	
	void OnGUI(){
		switch(State){
			case 0:
				GUI.DrawTexture(new Rect(0,0,Screen.width+1, Screen.height+1), PresentBg);
				GUI.DrawTexture( presentLogoRect, PresentLogo);
				break;
			case 1:
				Color gcol = GUI.color;
				// Alpha falls from 1 to 0; with FadeTime 0.5, curTimer 0.25 gives 0.5.
				GUI.color = new Color (gcol.r,gcol.g,gcol.b,(1f - curTimer/FadeTime ));
				GUI.DrawTexture(new Rect(0,0,Screen.width+10, Screen.height+10), PresentBg);
				GUI.DrawTexture( presentLogoRect, PresentLogo);
				// Restoring the colour keeps later GUI drawing from inheriting the fade.
				GUI.color = gcol;
				break;
		}
	}
}
