/*
 * Drives the main menu scene as a singleton: it animates the tomato mascot in reaction to thrown
 * tomatoes and head pats or rubs, and moves the camera between six menu stations. Button scripts
 * and the head collider call its public methods, which only set timers, flags and the state field.
 * Update then advances these each frame, choosing the mascot texture by priority (crying, then
 * flinch, then happy, blink, rub or pat) and interpolating the camera in any Moving state.
 * Spotlights, curtains and the tilt simulator follow each transition, partly through delayed
 * coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainMenuScript : MonoBehaviour
{
	/// <summary>
	/// Each Moving state lasts _menuMovingTime and then settles into its resting state; every Go
	/// method below starts a move only from a resting state.
	/// </summary>
	public enum MenuState
	{
		Init,
		Top,
		MovingToSecond,
		Second,
		MovingToThird,
		Third,
		MovingToTop,
		MovingToFourth,
		Fourth,
		MovingToFifth,
		Fifth,
		MovingToSixth,
		Sixth
	}
	
	/// <summary>
	/// Set in Awake; if more than one MainMenuScript exists, the last one to wake wins.
	/// </summary>
	public static MainMenuScript INSTANCE;
	
	/// <summary>
	/// Update divides curTimer by this to get the interpolation fraction for every camera move.
	/// </summary>
	protected const float _menuMovingTime = 0.5f;
	/// <summary>
	/// Copied into coolTime on each hit; the flinch face can end only once coolTime drops below
	/// 0.05 s.
	/// </summary>
	protected const float _throwCoolTime = 0.75f;
	protected const float _initTime = 0f;
	
	public Transform ThrownTomato;		
	public Transform ThrownTomato2;		
	public Transform AimPosition;
	public Animator tomatoChibiAnimator;
	public Renderer tomatoChibi;
	public Texture2D tomatoHitTex;
	public Texture2D tomatoTex;
	
	public GameObject TearObj;
	public Texture2D cryTex1;
	public Texture2D cryTex2;
	
	public Texture2D blinkTex;
	public Texture2D rubTex;
	public Texture2D happyTex;
	public ParticleSystem HeartsParticle;
	public ParticleSystem StarsParticle;
	
	/// <summary>
	/// Starts at 0, so the first Update that reaches the blink branch picks a random 2 to 5 s
	/// interval.
	/// </summary>
	protected float blinkTimer = 0;
	protected Material tomatoMat;
	protected float coolTime = 0.0f;
	protected bool inFlinch = false;
	/// <summary>
	/// While above 0, throws are refused and crying outranks every other face.
	/// </summary>
	protected float cryTimer = 0;
	protected float happyTimer = 0;
	/// <summary>
	/// -1 means not rubbing; otherwise it holds seconds of rubbing, which is rewarded at 5.
	/// </summary>
	protected float headRubbing = -1;
	protected bool pat = false;
	
	public GameObject HandObj;
	protected Animator handAnimator;
	
	public Light[] SpotLights;
	/// <summary>
	/// Index of the lit spotlight; lightOnDelay uses it to turn the old light off.
	/// </summary>
	protected int curLight;
	
	public GUISkin GUISkinToUse;
	
	public Transform CamPosTopMenu;
	public Transform CamPosSecond;
	public Transform CamPosThird;
	public Transform CamPosFourth;
	public Transform CamPosFifth;
	public Transform CamPosSixth;
	/// <summary>
	/// Camera marker that the current move starts from, chosen by each Go method.
	/// </summary>
	protected Transform camPosStart;
	protected Transform camTrans;
	
	public Transform TopMenuButtons;
	
	public TextMesh OfflineHighScoreText;
    public Animator LeftCurtain;
    public Animator RightCurtain;
	
	public TiltSimulatorScript tiltSimulator;
	
	public TextMesh ControlSenseDisplay;
	
	public TiltSimulatorScript controlSettingSim;
	
	public MenuState state = MenuState.Top;
	
	/// <summary>
	/// Elapsed time in Init or in the current move; each Go method resets it to 0.
	/// </summary>
	protected float curTimer;
	
	protected Vector3 topMenuButtonsStartPosition;
	protected Vector3 topMenuButtonsEndPosition;
	protected bool buttonsDisabled;
	
	/// <summary>
	/// Filled through RegisterButton and toggled all at once by DisableButtons and EnableButtons.
	/// </summary>
	protected ArrayList disableWhenConnectingBtns;
	
	
	/// <summary>
	/// Compared with the animator's current state in the Top case to detect that the hit animation
	/// has returned to idle.
	/// </summary>
	protected int IdleState = Animator.StringToHash("Base.Idle");  
 
	
	private void Awake()
	{
		// INSTANCE and the button list are set here rather than in Start, so buttons that register
		// from their own Start can find them.
		INSTANCE = this;
		this.topMenuButtonsStartPosition = this.TopMenuButtons.localPosition;
        this.topMenuButtonsEndPosition = this.TopMenuButtons.localPosition + Vector3.up * 6;
		
		this.disableWhenConnectingBtns = new ArrayList();
	}
	
	
	// Use this for initialization
	private void Start()
	{
		// Renderer.material returns this renderer's own material instance, so texture swaps change
		// only this mascot.
		this.tomatoMat = this.tomatoChibi.material;
		this.camTrans = Camera.main.transform;
		
		if (GoogleAdMobBannerScript.INSTANCE != null)
		{
			GoogleAdMobBannerScript.INSTANCE.Hide();
		}
		
		this.OfflineHighScoreText.text = "High Score: " + GameManager.GetInstance().GetOfflineHighScore();
		
		// Makes sure the mascot starts without the cry flag or tears.
		this.TomatoCheerUp();
		
		handAnimator = this.HandObj.GetComponent<Animator>();
		// The hand stays hidden until a pat or a rub shows it.
		HandObj.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (this.cryTimer > 0)
		{
			this.cryTimer -= Time.deltaTime;
			// Swaps the cry textures about once a second: RoundToInt(9.7) is 10, which is even and
			// gives cryTex1, and RoundToInt(9.4) is 9, which is odd and gives cryTex2.
			if (Mathf.RoundToInt(this.cryTimer) % 2 == 0)
			{
				this.tomatoMat.mainTexture = this.cryTex1;
			}
			else
			{
				this.tomatoMat.mainTexture = this.cryTex2;
			}
			if (this.cryTimer <= 0)
			{
				// When crying runs out, the normal face returns and TomatoCheerUp hides the tears.
				this.tomatoMat.mainTexture = this.tomatoTex;
				this.TomatoCheerUp();
			}
		}
		else if (!this.inFlinch)
		{
			// 표정
			if (this.happyTimer > 0)
			{
				// The happy face holds for the 0.4 s set after a rub reward; if a pat is still
				// going when it ends, the hand the reward hid comes back.
				this.happyTimer -= Time.deltaTime;
				this.tomatoMat.mainTexture = this.happyTex;
				
				// add hand
				if (this.happyTimer <= 0 && this.pat)
				{
					this.HandObj.SetActive(true);
				}
			}
			else if (!this.pat && this.headRubbing < 0)
			{
				// 눈깜빡이
				if (this.blinkTimer >= 0)
				{
					this.blinkTimer -= Time.deltaTime;
					if (this.blinkTimer <= 0)
					{
						// 2 + Random.value * 3 gives 2 to 5 s between blinks, and the normal face
						// is restored at each reset.
						this.blinkTimer = 2 + Random.value * 3;
						this.tomatoMat.mainTexture = this.tomatoTex;
					}
					else if (this.blinkTimer < 0.05f)
					{
						// Example: after a reset to 3.5 s, the blink texture shows only during the
						// last 0.05 s before the next reset.
						this.tomatoMat.mainTexture = this.blinkTex;
					}
					
					
				}
			}
			else if (this.headRubbing >= 0)
			{
				// The counter advances only while no higher face outranks it, so happy, cry or
				// flinch time does not count toward the 5 s reward.
				this.headRubbing += Time.deltaTime;
				this.tomatoMat.mainTexture = this.rubTex;
				if (HeartsParticle.isPlaying == false)
				{
					HeartsParticle.Play();
				}
				this.handAnimator.SetInteger("State", 1);
				if (this.headRubbing >= 5)
				{
					// After 5 s of rubbing the mascot shows the happy face for 0.4 s, hides the
					// hand and plays stars. The counter restarts from 0, so continued rubbing
					// earns the reward again after another 5 s.
					this.happyTimer = 0.4f;
					this.headRubbing = 0;
					this.tomatoChibiAnimator.SetTrigger("Happy");
					HandObj.SetActive(false);
					StarsParticle.Play();
					if (GooglePlayServiceManagerScript.INSTANCE.State == GooglePlayServiceManagerScript.ServiceState.EnabledConnected)
					{
						GooglePlayServiceManagerScript.INSTANCE.TrySubmitAchievement(GooglePlayServiceManagerScript.Achievement.Achievement2);
					}
				}
			}
			else if (this.pat == true)
			{
				this.tomatoMat.mainTexture = this.rubTex;
			}
		}
		
		// This sits outside the face chain, so the hearts stop once StopHeadRub clears
		// headRubbing, whichever face is showing.
		if (this.headRubbing < 0 && HeartsParticle.isPlaying == true)
		{
			HeartsParticle.Stop();
		}
				
		// moving camera
		switch (this.state)
		{
		// The state field defaults to Top, so this case runs only if the scene sets state to Init.
		case MenuState.Init:
			// 기다리기
			this.curTimer += Time.deltaTime;
			// Always true since _initTime is zero and curTimer only grows, so Init leaves on its
			// first frame and lights spotlight 0.
			if (this.curTimer >= _initTime)
			{
				this.state = MenuState.Top;
				this.curLight = 0;
				this.SpotLights[0].enabled = true;
			}
			break;
		case MenuState.Top:
			// 투사 쿨타임
			if (this.coolTime > 0)
			{
				this.coolTime -= Time.deltaTime;
			}
			// Flinch ends only when both hold: the animator is back in Idle and the 0.75 s
			// cooldown is below 0.05 s.
			if (this.tomatoChibiAnimator.GetCurrentAnimatorStateInfo(0).nameHash == IdleState && this.inFlinch == true && this.coolTime < 0.05f)
			{
				this.inFlinch = false;
				this.tomatoMat.mainTexture = this.tomatoTex;
			}
			break;
		case MenuState.MovingToTop:
			// 탑메뉴로 가기
			this.curTimer += Time.deltaTime;
			// curTimer / 0.5 gives t = 0.5 after 0.25 s. Vector3.Slerp and Vector3.Lerp both clamp
			// t to 1, so a last frame that overshoots still lands exactly on the target before the
			// state settles.
			this.camTrans.position = Vector3.Slerp(this.camPosStart.position, CamPosTopMenu.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Slerp(this.camPosStart.forward, CamPosTopMenu.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Top;
			}
			break;
		case MenuState.MovingToThird:
			this.curTimer += Time.deltaTime;
			this.camTrans.position = Vector3.Slerp(this.camPosStart.position, CamPosThird.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Slerp(this.camPosStart.forward, CamPosThird.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Third;
			}
			break;
		case MenuState.MovingToSecond:
			this.curTimer += Time.deltaTime;
			this.camTrans.position = Vector3.Slerp(this.camPosStart.position, CamPosSecond.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Slerp(this.camPosStart.forward, CamPosSecond.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Second;
			}
			break;
		case MenuState.MovingToFourth:
			this.curTimer += Time.deltaTime;
			// These three moves use straight-line Lerp, while the moves above Slerp the position
			// as a direction from the world origin, interpolating its angle and length.
			this.camTrans.position = Vector3.Lerp(this.camPosStart.position, CamPosFourth.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Lerp(this.camPosStart.forward, CamPosFourth.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Fourth;
			}
			break;
		case MenuState.MovingToFifth:
			this.curTimer += Time.deltaTime;
			this.camTrans.position = Vector3.Lerp(this.camPosStart.position, CamPosFifth.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Lerp(this.camPosStart.forward, CamPosFifth.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Fifth;
			}
			break;
		case MenuState.MovingToSixth:
			this.curTimer += Time.deltaTime;
			this.camTrans.position = Vector3.Lerp(this.camPosStart.position, CamPosSixth.position, curTimer / _menuMovingTime);
			this.camTrans.forward = Vector3.Lerp(this.camPosStart.forward, CamPosSixth.forward, curTimer / _menuMovingTime);
			if (this.curTimer >= _menuMovingTime)
			{
				this.state = MenuState.Sixth;
			}
			break;
		}
		
	}
	
	private void OnGUI()
	{
		// Set on every OnGUI pass before GameManager draws, so its controls use this skin.
		GUI.skin = this.GUISkinToUse;
		
		GameManager.GetInstance().OnGUI();
	}
	
	public void StartSurvival()
	{
		GameManager.GetInstance().ToSurvival();
	}
	
	public void ThrowTomato()
	{
		// Throws are accepted only on the top menu and are refused while the mascot cries.
		if (this.state != MenuState.Top)
		{
			return;
		}
		
		if (this.cryTimer > 0)
		{
			return;
		}
		
		// 방해하기
		Vector3 ThrowPos = new Vector3(-2+Random.value*12, -2+Random.value*9, -15);
		
		Rigidbody thrownTomato;
		// A 4% roll (Random.value < 0.04) spawns ThrownTomato2 instead of the usual prefab.
		if (Random.value < 0.04f)
		{
			thrownTomato = ((Transform)GameObject.Instantiate(this.ThrownTomato2, ThrowPos, Quaternion.identity)).rigidbody;
		}
		else
		{
			thrownTomato = ((Transform)GameObject.Instantiate(this.ThrownTomato, ThrowPos, Quaternion.identity)).rigidbody;
		}
		
		// ThrowPos is reused as the unit direction from the spawn point (x -2 to 10, y -2 to 7, z
		// -15) toward AimPosition, and the force magnitude is 1000 to 1250.
		ThrowPos = (this.AimPosition.position - ThrowPos).normalized;
		
		thrownTomato.AddForce(ThrowPos * (1000+Random.value*250));
	}
	
	/// <summary>
	/// Starts a flinch: hit trigger, head and hand states reset to 0, hit texture, and a 0.75 s
	/// cooldown that the Top case in Update waits out.
	/// </summary>
	public void TomatoHit(bool cry)
	{
		this.tomatoChibiAnimator.SetTrigger("HitTrigger");
		this.tomatoChibiAnimator.SetInteger("HeadState", 0);
		
		handAnimator.SetInteger("State", 0);
		
		this.tomatoMat.mainTexture = this.tomatoHitTex;
		this.inFlinch = true;
		
		this.coolTime = _throwCoolTime;
		
		if (cry == true)
		{
			TomatoCry();
		}
	}
	
	public void TomatoCry()
	{
		this.tomatoChibiAnimator.SetBool("Cry", true);
		this.TearObj.SetActive(true);
		
		// Ten seconds of crying, counted down by Update, which then calls TomatoCheerUp.
		this.cryTimer = 10;
		
		if (GooglePlayServiceManagerScript.INSTANCE.State == GooglePlayServiceManagerScript.ServiceState.EnabledConnected)
		{
			GooglePlayServiceManagerScript.INSTANCE.TrySubmitAchievement(GooglePlayServiceManagerScript.Achievement.Achievement1);
		}
	}
	
	/// <summary>
	/// Undoes only the animator flag and tears from TomatoCry; Update restores the texture.
	/// </summary>
	public void TomatoCheerUp()
	{
		this.tomatoChibiAnimator.SetBool("Cry", false);
		this.TearObj.SetActive(false);
	}
	
	
	public void GoTopMenu()
	{
		// Accepted only from resting Second, Third, Fifth or Sixth; Fourth has no direct way back
		// and goes through Second or Fifth.
		if (this.state != MenuState.Second &&
		this.state != MenuState.Third &&
		this.state != MenuState.Fifth &&
		this.state != MenuState.Sixth)
		{
			return;
		}
		this.curTimer = 0;
		
		// The move starts from the camera marker of the station being left.
		if (this.state == MenuState.Third || this.state == MenuState.MovingToThird)
		{
			this.camPosStart = this.CamPosThird;
		}
		else if (this.state == MenuState.Second || this.state == MenuState.MovingToSecond)
		{
			this.camPosStart = this.CamPosSecond;
		}
		else if (this.state == MenuState.MovingToFifth || this.state == MenuState.Fifth)
		{
			this.camPosStart = this.CamPosFifth;
		}
		else if (this.state == MenuState.MovingToSixth || this.state == MenuState.Sixth)
		{
			this.camPosStart = this.CamPosSixth;
		}
		this.state = MenuState.MovingToTop;
		
		// Spotlight 0 belongs to the top menu. The coroutines are started by name string, so
		// renaming lightOnDelay or tiltContDelay breaks them without a compile error.
		StartCoroutine("lightOnDelay", 0);
		
		// The curtains close on return to Top and open whenever Top is left for Second, Third or
		// Sixth.
		this.RightCurtain.SetTrigger("close");
        this.LeftCurtain.SetTrigger("close");
	}
	
	public void GoSecondMenu()
	{
		// Accepted from Top, where the curtains open, or from Fourth, where they are already open
		// and the move starts from CamPosFourth.
		if (this.state != MenuState.Top && this.state != MenuState.Fourth)
		{
			return;
		}
		this.curTimer = 0;
		
		if (this.state == MenuState.Fourth || this.state == MenuState.MovingToFourth)
		{
			this.camPosStart = this.CamPosFourth;
		}
		else
		{
			this.RightCurtain.SetTrigger("open");
			this.LeftCurtain.SetTrigger("open");
			this.camPosStart = this.CamPosTopMenu;
		}
		
		this.state = MenuState.MovingToSecond;
		
		// The tilt simulator is off during the move and is re-enabled 0.8 s later by
		// tiltContDelay, after the 0.5 s camera move has finished.
		this.tiltSimulator.Disable();
		StartCoroutine("tiltContDelay");
		StartCoroutine("lightOnDelay", 1);
	}
	
	public void GoThirdMenu()
	{
		if (this.state != MenuState.Top)
		{
			return;
		}
		this.curTimer = 0;
		this.state = MenuState.MovingToThird;
		this.camPosStart = this.CamPosTopMenu;
		StartCoroutine("lightOnDelay", 2);
		
		this.RightCurtain.SetTrigger("open");
       	this.LeftCurtain.SetTrigger("open");
	}
	
	public void GoFourthMenu()
	{
		// Accepted from Second or Fifth, with no curtain change; spotlight 3 lights after the
		// delay.
		if (this.state != MenuState.Second && this.state != MenuState.Fifth)
		{
			return;
		}
		this.curTimer = 0;
		if (this.state == MenuState.Second || this.state == MenuState.MovingToSecond)
		{
			this.camPosStart = this.CamPosSecond;
		}
		else if (this.state == MenuState.Fifth || this.state == MenuState.MovingToFifth)
		{
			this.camPosStart = this.CamPosFifth;
		}
		this.state = MenuState.MovingToFourth;
		
		StartCoroutine("lightOnDelay", 3);
	}
	
		public void GoFifthMenu()
	{
		// Accepted only from Fourth; spotlight 4 lights after the delay.
		if (this.state != MenuState.Fourth)
		{
			return;
		}
		this.curTimer = 0;
		this.state = MenuState.MovingToFifth;
		this.camPosStart = this.CamPosFourth;
		
		StartCoroutine("lightOnDelay", 4);
	}
	
	public void GoSixthMenu()
	{
		if (this.state != MenuState.Top)
		{
			return;
		}
		this.curTimer = 0;
		this.state = MenuState.MovingToSixth;
		this.camPosStart = this.CamPosTopMenu;
		
		this.RightCurtain.SetTrigger("open");
		this.LeftCurtain.SetTrigger("open");
		
		// Refreshes the sensitivity text before the settings station comes into view, and the
		// control-setting simulator is enabled at once.
		INSTANCE.UpdateControlSensitivityControlDisplay();
		
		StartCoroutine("lightOnDelay", 5);
		
		this.controlSettingSim.Enable();
	}
	
	public void RegisterButton(RayCastGUIButtonScript button)
	{
		// There is no duplicate check, so a button registered twice is simply visited twice.
		this.disableWhenConnectingBtns.Add(button);	
	}
	
	public void DisableButtons()
	{
		foreach (RayCastGUIButtonScript btn in this.disableWhenConnectingBtns)
		{
			btn.Disable();
		}
	}
	
	public void EnableButtons()
	{
		foreach (RayCastGUIButtonScript btn in this.disableWhenConnectingBtns)
		{
			btn.Enable();
		}
	}
	
	/// <summary>
	/// pat is set before the face checks, so Update's pat branch still takes over later when
	/// crying, flinching or happy blocks the immediate change. Head state 1 is skipped during a rub
	/// so it does not replace rub state 2.
	/// </summary>
	public void StartHeadPat()
	{
		this.pat = true;
		if (this.headRubbing < 0)
		{
			handAnimator.SetInteger("State", 0);
			this.tomatoChibiAnimator.SetInteger("HeadState", 1);
		}
		if (this.cryTimer <= 0 && !this.inFlinch && this.happyTimer <= 0)
		{
			this.tomatoMat.mainTexture = this.rubTex;
			HandObj.SetActive(true);
		}
	}
	
	/// <summary>
	/// Leaves the hand and head state alone while a rub is running; StopHeadRub sorts them out when
	/// the rub ends.
	/// </summary>
	public void EndHeadPat()
	{
		this.pat = false;
		if (this.headRubbing < 0)
		{
			handAnimator.SetInteger("State", 0);
			this.tomatoChibiAnimator.SetInteger("HeadState", 0);
			HandObj.SetActive(false);
		}
		if (this.cryTimer <= 0 && this.happyTimer <= 0 && !this.inFlinch)
		{
			this.tomatoMat.mainTexture = this.tomatoTex;
		}
	}
	
	/// <summary>
	/// Restarts the 5 s reward count from 0. When another face has priority the visual changes are
	/// skipped, but Update still advances the rub and shows its texture once that face ends.
	/// </summary>
	public void StartHeadRub()
	{
		this.headRubbing = 0;
		if (this.cryTimer <= 0 && !this.inFlinch && this.happyTimer <= 0)
		{
			this.tomatoMat.mainTexture = this.rubTex;
			this.tomatoChibiAnimator.SetInteger("HeadState", 2);
			HandObj.SetActive(true);
			this.handAnimator.SetInteger("State", 1);
		}
	}
	
	/// <summary>
	/// Falls back to the pat look if a pat is still going, otherwise to the idle face with the hand
	/// hidden.
	/// </summary>
	public void StopHeadRub()
	{
		this.headRubbing = -1;
		if (this.cryTimer <= 0 && !this.inFlinch && this.happyTimer <= 0)
		{
			if (this.pat)
			{
				this.handAnimator.SetInteger("State", 0);
				this.tomatoChibiAnimator.SetInteger("HeadState", 1);
			}
			else
			{
				this.tomatoChibiAnimator.SetInteger("HeadState", 0);
				this.tomatoMat.mainTexture = this.tomatoTex;
				HandObj.SetActive(false);
			}
		}
	}
	
	public void UpdateControlSensitivityControlDisplay()
	{
		 // The format "0" shows the sensitivity rounded to a whole number.
		 this.ControlSenseDisplay.text = GameManager.GetInstance().ControlSensitivity.ToString("0");
	}
	
	/// <summary>
	/// Waits 0.6 s, then moves the light to index light unless that light is already lit. Indices 0
	/// to 5 are lit for Top, Second, Third, Fourth, Fifth and Sixth, so SpotLights needs six
	/// entries. When calls overlap, the one started last fires last.
	/// </summary>
	IEnumerator lightOnDelay(int light)
	{
     	yield return new WaitForSeconds(0.6f);
		 if (this.curLight != light)
		 {
			 this.SpotLights[this.curLight].enabled = false;
			 this.SpotLights[light].enabled = true;
			 this.curLight = light;
		 }
	}
	
	IEnumerator tiltContDelay()
	{
     	yield return new WaitForSeconds(0.8f);
		 
		this.tiltSimulator.Enable();
	}
}
