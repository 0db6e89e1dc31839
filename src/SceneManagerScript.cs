/*
 * Runs one stage round as a state machine that Update steps each frame. Init waits out a short
 * timer. Countdown shows 3-2-1 on the lights. Play builds up time and score and raises spawn
 * goals. Paused and Resuming freeze the round and count back into it, and the losing states open
 * the curtains, fly the camera out and reveal the scoreboard. Start spawns the lights, characters
 * and controllers: one tomato offline, or one per client when networked. Other scripts report
 * score, deaths and rematch requests through the static INSTANCE. RestartGame resets spawn goals,
 * pooled objects, characters and curtains, then starts the countdown.
 */
using UnityEngine;
using System.Collections;

public class SceneManagerScript : MonoBehaviour
{

    public enum SceneStateE
    {
        Init, Countdown, Play, Paused, Resuming, LosingOnStage, Losing2, Lost, Show_Score
    }

    /// <summary>
    /// Seconds a round must last with Score still at or below zero before GameLose submits the
    /// matching achievement offline.
    /// </summary>
    const int _zeroTomatoAchievmentTime = 40;
    /// <summary>
    /// Offline total score at or above which GameLose submits another achievement; the total is
    /// tomatoes times whole seconds, so for example 30 tomatoes over 360 seconds reaches it.
    /// </summary>
    const int _iotaHighScore = 10800;
    /// <summary>
    /// Timers in seconds: _initTime before the first start, _countdownTime for 3-2-1, _unpauseTime
    /// for the resume count, _lostStageDelay before the curtains open, and _lostMoveDelay for the
    /// camera fly-out.
    /// </summary>
    const float _initTime = 1f, _countdownTime = 3f, _unpauseTime = 2f, _lostStageDelay = 1.3f, _lostMoveDelay = 1f, _lostCameraTurnTime = 0.5f;

    /// <summary>
    /// Set in Awake, so any other script's Start can already reach the scene manager through it.
    /// </summary>
    public static SceneManagerScript INSTANCE;

    //public
    public SceneStateE State = SceneStateE.Init;

    /// <summary>
    /// Tomatoes scored this round, added by GetScore and zeroed by RestartGame; the live and final
    /// score are this times whole seconds of GameTime.
    /// </summary>
    public int Score;

    /// <summary>
    /// Seconds spent in Play this round; it drives the spawn-goal ramp and is floored to whole
    /// seconds in GameLose.
    /// </summary>
    public float GameTime;

    /// <summary>
    /// Filled by RegisterCharacter; the host scans it in TomatoLost to find who is still standing.
    /// </summary>
    public System.Collections.ArrayList Characters = new System.Collections.ArrayList();
    /// <summary>
    /// Filled by registerController; a client's ControllerID is its index here, and countdown uses
    /// it to reach that client's character.
    /// </summary>
    public System.Collections.ArrayList Controllers = new System.Collections.ArrayList();

    /// <summary>
    /// Spawn anchor: offline the tomato and light sit on it; online the lights go 16 units and the
    /// characters 18 units to either side along x.
    /// </summary>
    public Transform PlayerSpawnPoint;

    /// <summary>
    /// Size of the playing field; TObjectManagerScript reads its width and height to build the
    /// spawn border.
    /// </summary>
    public Rect GameArea = new Rect(0, 0, 0, 0);

    [HideInInspector]
    public CharacterScript Player = null;
    [HideInInspector]
    public PlayerControllerScript PlayerCont = null;

    /// <summary>
    /// Frame time captured only in Init and Play; Resuming and the camera lerps use it because
    /// Time.deltaTime is zero while Pause has the time scale at 0.
    /// </summary>
    [HideInInspector]
    public float LastDeltaTime;

    public Transform LightEndPos;
    /// <summary>
    /// Pose the camera lerps toward in Losing2 and is snapped to after _lostMoveDelay.
    /// </summary>
    public Transform CamEndPos;

    public Animator CurtainRight, CurtainLeft;

    /// <summary>
    /// Played when the counting offline total passes the old record, or at once online; stopped by
    /// RestartGame.
    /// </summary>
    public ConfettiScript confetti;

    /// <summary>
    /// The encore button is shown on every loss and hidden once a rematch is requested or accepted;
    /// the submit button is hidden in networked games.
    /// </summary>
    public GameObject EncoreButton, SubmitHighScoreButton;

    //protected
    protected float curTimer;

    /// <summary>
    /// Orthographic size for the loss view; camStartScale holds the play zoom to return to.
    /// </summary>
    protected float camEndScale = 18f;

    protected Camera cam;
    protected Transform cameraTrans;
    protected Transform camStartPos;
    protected float camStartScale;

    /// <summary>
    /// Lights in registration order; SyncLight addresses them by the index RegisterLight returned.
    /// </summary>
    protected System.Collections.ArrayList lights = new System.Collections.ArrayList();

    protected ScoreBoardScript scoreBoard;

    /// <summary>
    /// Offline final score, Score times floored GameTime, set in GameLose and counted up on the
    /// scoreboard by showScore.
    /// </summary>
    [HideInInspector]
    public int TotalScore;

    /// <summary>
    /// Live score object, shown only offline and hidden again when the curtains open.
    /// </summary>
    public GameObject GameScoreDisplayObj;
    public TextMesh GameScoreDisplayText;

    /// <summary>
    /// Set once the curtains have opened, so RestartGame sends the close trigger only after a loss
    /// has opened them.
    /// </summary>
    protected bool curtainOpened;

    /// <summary>
    /// True once the record celebration has fired or is not wanted, so Show_Score plays confetti at
    /// most once per round.
    /// </summary>
    protected bool recordCheck;
    /// <summary>
    /// Previous offline best, read in GameLose before the new score is saved, so the record check
    /// compares against the old value.
    /// </summary>
    protected int lastHighScore;

    /// <summary>
    /// Set after this player requests or accepts a rematch; Show_Score then counts
    /// waitForRematchTimer down and leaves for the menu at zero.
    /// </summary>
    protected bool waitingForRematch;

    protected float waitForRematchTimer;

    // Use this for initialization
    void Awake()
    {
        // Set in Awake, which runs before every Start in the scene, so TObjectManagerScript.Start
        // can already read GameArea through it.
        INSTANCE = this;

        // The scoreboard is looked up among this object's children.
        this.scoreBoard = (ScoreBoardScript)transform.GetComponentInChildren(typeof(ScoreBoardScript));
    }

    void Start()
    {
        // Store the camera's opening position, facing and zoom on a separate new transform, so
        // later camera moves leave the stored pose unchanged for Countdown and Resuming to lerp
        // back to.
        this.cam = Camera.main;
        this.cameraTrans = this.cam.transform;
        this.camStartPos = new GameObject("_camStartPos").transform;
        this.camStartPos.position = this.cameraTrans.position;
        this.camStartPos.forward = this.cameraTrans.forward;
        this.camStartScale = cam.orthographicSize;

        // Fresh empty lists before the spawns below, so registration starts from nothing.
        this.Characters = new System.Collections.ArrayList();
        this.Controllers = new System.Collections.ArrayList();

        if (GoogleAdMobBannerScript.INSTANCE != null)
            GoogleAdMobBannerScript.INSTANCE.Hide();

        // Offline: one light and one tomato on the spawn point; this controller is not passed to
        // registerController, so Controllers stays empty offline.
        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
        {
            Instantiate(Resources.Load("SpawnObjects/LightUnit", typeof(LightAreaScript)), this.PlayerSpawnPoint.position, Quaternion.identity);

            this.Player = (CharacterScript)Instantiate(Resources.Load("SpawnObjects/Characters/Tomato", typeof(CharacterScript)), this.PlayerSpawnPoint.position, Quaternion.identity);
            this.Player.Initialise();

            this.PlayerCont = (PlayerControllerScript)Instantiate(Resources.Load("SpawnObjects/Controllers/PlayerController", typeof(PlayerControllerScript)));
            this.PlayerCont.Initialise(this.Player);
        }
        else
        {
            // Networked: two lights, 16 units either side of the spawn point.
            Instantiate(Resources.Load("SpawnObjects/LightUnit", typeof(LightAreaScript)), this.PlayerSpawnPoint.position + new Vector3(16, 0, 0), Quaternion.identity);
            Instantiate(Resources.Load("SpawnObjects/LightUnit", typeof(LightAreaScript)), this.PlayerSpawnPoint.position + new Vector3(-16, 0, 0), Quaternion.identity);

            var clients = GeneralNetworkManagerScript.INSTANCE.GetClients();

            for (int i = 0; i < clients.Count; i++)
            {
                var client = clients[i];
                CharacterScript chara = null;
                // Client index 1 gets the second tomato prefab at +18 on x; every other index gets
                // the first prefab at -18.
                switch (i)
                {
                    case 1:
                        chara = (CharacterScript)Instantiate(Resources.Load("SpawnObjects/Characters/Tomato2", typeof(CharacterScript)), this.PlayerSpawnPoint.position + new Vector3(18, 0, 0), Quaternion.identity);
                        break;
                    default:
                        chara = (CharacterScript)Instantiate(Resources.Load("SpawnObjects/Characters/Tomato", typeof(CharacterScript)), this.PlayerSpawnPoint.position + new Vector3(-18, 0, 0), Quaternion.identity);
                        break;
                }
                chara.Initialise();

                PlayerControllerScript pc = (PlayerControllerScript)Instantiate(Resources.Load("SpawnObjects/Controllers/PlayerController", typeof(PlayerControllerScript)));
                pc.Initialise(chara);
                // The controller's list index becomes the client's ControllerID, linking client,
                // controller and character.
                int conID = registerController(pc);
                client.ControllerID = conID;

                // TomatoLost reads the owner to decide who sends the death message and who won.
                chara.Owner = client;
            }
        }


        // Init then waits _initTime seconds before starting or syncing.
        this.init();
    }

    // Update is called once per frame
    void Update()
    {
        switch (this.State)
        {
            // Offline the round starts once the init timer runs out. Online this peer announces it
            // is ready only once. When every client is ready, the host broadcasts the start,
            // restarts half a second later, and sets curTimer to 10 so this branch does not fire
            // again before delayStart changes the state.
            case SceneStateE.Init:
                this.LastDeltaTime = Time.deltaTime;
                if (this.curTimer <= 0)
                {
                    if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
                    {
                        RestartGame();
                    }
                    else
                    {
                        if (!GeneralNetworkManagerScript.INSTANCE.WaitingForOthers)
                        {
                            GooglePlayMultiplayerMessenger.SyncReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
                            GeneralNetworkManagerScript.INSTANCE.WaitingForOthers = true;
                            GeneralNetworkManagerScript.INSTANCE.ClientReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
                        }

                        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server && GeneralNetworkManagerScript.INSTANCE.CheckAllReady())
                        {
                            GooglePlayMultiplayerMessenger.SyncGameStart();
                            StartCoroutine(delayStart());
                            this.curTimer = 10f;
                        }
                    }
                }
                else
                {
                    this.curTimer -= Time.deltaTime;
                }
                break;
            // curTimer falls from 3: down to 2 the lights show cookie 3, down to 1 cookie 2, then
            // cookie 1, and at 0 Play starts; for example at 1.4 the second branch sets cookie 2.
            case SceneStateE.Countdown:
                this.curTimer -= Time.deltaTime;
                if (this.curTimer <= 0)
                    this.Play();
                else if (this.curTimer <= 1)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(1);
                else if (this.curTimer <= 2)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(2);
                else if (this.curTimer <= 3)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(3);

                // Each frame the camera covers LastDeltaTime*4 of the remaining way to its opening
                // pose, about 6.7% per frame at 60 fps, so it eases in without ever landing
                // exactly.
                this.cameraTrans.position = Vector3.Lerp(this.cameraTrans.position, this.camStartPos.position, this.LastDeltaTime * 4f);
                this.cameraTrans.forward = Vector3.Lerp(this.cameraTrans.forward, this.camStartPos.forward, this.LastDeltaTime * 4f);
                this.cam.orthographicSize = Mathf.Lerp(this.cam.orthographicSize, this.camStartScale, LastDeltaTime * 4f);
                break;
            // Counts with LastDeltaTime because the time scale stays 0 from Pause until resume
            // restores it; starting from _unpauseTime 2, the lights show cookie 2 and then cookie
            // 1.
            case SceneStateE.Resuming:
                this.curTimer -= this.LastDeltaTime;
                if (this.curTimer <= 0)
                    this.resume();
                else if (this.curTimer <= 1)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(1);
                else if (this.curTimer <= 2)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(2);
                else if (this.curTimer <= 3)
                    foreach (LightAreaScript lc in this.lights)
                        lc.SetCookie(3);

                this.cameraTrans.position = Vector3.Lerp(this.cameraTrans.position, this.camStartPos.position, this.LastDeltaTime * 4f);
                this.cameraTrans.forward = Vector3.Lerp(this.cameraTrans.forward, this.camStartPos.forward, this.LastDeltaTime * 4f);
                this.cam.orthographicSize = Mathf.Lerp(this.cam.orthographicSize, this.camStartScale, LastDeltaTime * 4f);
                break;
            // Nothing advances here; Unpause moves the round on.
            case SceneStateE.Paused:
                break;
            // The live score is tomatoes times whole seconds; for example 7 tomatoes at 12.6 s
            // shows 84.
            case SceneStateE.Play:
                this.LastDeltaTime = Time.deltaTime;
                this.GameTime += Time.deltaTime;
                this.GameScoreDisplayText.text = (Score * Mathf.FloorToInt(this.GameTime)).ToString();
                // From 20 s the cabbage goal starts at 4 and rises by one every 5 s, capped at 8;
                // at 31 s it is 4 + floor(11/5) = 6.
                if (this.GameTime >= 20)
                {
                    TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Cabbage] = Mathf.Min(8, 4 + Mathf.FloorToInt((this.GameTime - 20f) / 5f));
                }
                // From 40 s the potato goal starts at 2 and rises by one every 10 s, capped at 5;
                // at 65 s it is 2 + floor(25/10) = 4.
                if (this.GameTime >= 40)
                {
                    TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Potato] = Mathf.Min(5, 2 + Mathf.FloorToInt((this.GameTime - 40f) / 10f));
                }
                break;

            // After _lostStageDelay seconds this runs once: it reels the scoreboard down, hides
            // the live score, opens both curtains, sends the lights toward LightEndPos, shows the
            // banner, and hands over to Losing2 with the timer reset.
            case SceneStateE.LosingOnStage:
                this.curTimer += Time.deltaTime;
                if (this.curTimer >= _lostStageDelay)
                {
                    this.State = SceneStateE.Losing2;
                    this.curTimer = 0;

                    this.scoreBoard.ReelDown();
                    this.GameScoreDisplayObj.SetActive(false);
                    this.CurtainRight.SetTrigger("open");
                    this.CurtainLeft.SetTrigger("open");
                    this.curtainOpened = true;
                    foreach (LightAreaScript lc in this.lights)
                    {
                        lc.MoveLight(this.LightEndPos, 45, 0.5f);
                        lc.ForwardMove();
                    }

                    if (GoogleAdMobBannerScript.INSTANCE != null)
                        GoogleAdMobBannerScript.INSTANCE.Show();
                }
                break;
            // The lerps use the frame time from the last Play frame, since LastDeltaTime is not
            // updated in this state.
            case SceneStateE.Losing2:
                this.curTimer += Time.deltaTime;
                this.cameraTrans.position = Vector3.Lerp(this.cameraTrans.position, this.CamEndPos.position, this.LastDeltaTime * 4f);
                this.cameraTrans.forward = Vector3.Lerp(this.cameraTrans.forward, this.CamEndPos.forward, this.LastDeltaTime * 4f);
                this.cam.orthographicSize = Mathf.Lerp(this.cam.orthographicSize, this.camEndScale, LastDeltaTime * 4f);
                // After _lostMoveDelay the camera is snapped to the end pose, since the lerp alone
                // would never land exactly.
                if (this.curTimer >= _lostMoveDelay)
                {
                    this.cameraTrans.position = this.CamEndPos.position;
                    this.cameraTrans.forward = this.CamEndPos.forward;
                    this.cam.orthographicSize = this.camEndScale;
                    // showScore leaves this state, so the snap and the switch happen only once.
                    this.showScore();
                }
                break;
            case SceneStateE.Show_Score:
                // Offline this fires once, when the counting total on the board first passes the
                // previous best; online showScore has already set recordCheck, so it is skipped.
                if (!recordCheck && scoreBoard.LerpTotalScoreLine.GetCurrentNumber > lastHighScore)
                {
                    recordCheck = true;
                    confetti.Play();
                    scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Title, "New Record!");
                }

                // While waiting for a rematch, the label shows the seconds left, rounded up. At
                // zero this peer goes to the menu; before then the host broadcasts the start as
                // soon as every peer is ready.
                if (waitingForRematch)
                {
                    waitForRematchTimer -= Time.deltaTime;
                    if (BasicGUIManagerScript.INSTANCE.Showing)
                    {
                        BasicGUIManagerScript.INSTANCE.ModifyLabelContent("Re-match request sent, auto disconnects in " + Mathf.CeilToInt(this.waitForRematchTimer) + " seconds");
                    }
                    if (waitForRematchTimer <= 0)
                    {
                        GameManager.GetInstance().ToMenu();
                    }
                    else if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server && GeneralNetworkManagerScript.INSTANCE.CheckAllReady())
                    {
                        GooglePlayMultiplayerMessenger.SyncGameStart();
                        GooglePlayMultiplayerMessenger.ApplySyncGameStart(new byte[0]);
                    }
                }
                break;
        }
    }

    void OnGUI()
    {
        // GUI drawing for each GUI event is handed to GameManager.
        GameManager.GetInstance().OnGUI();
    }

    /// <summary>
    /// Enters Countdown for _countdownTime and has each light refocus and return over that time;
    /// online each client's name shows above its character for the same span, found through
    /// ControllerID.
    /// </summary>
    protected void countdown()
    {
        this.curTimer = _countdownTime;
        this.State = SceneStateE.Countdown;
        foreach (LightAreaScript lc in this.lights)
        {
            lc.ForwardFocus();
            lc.ReturnLight(this.curTimer);
        }

        if (GeneralNetworkManagerScript.INSTANCE.PeerType != NetworkPeerType.Disconnected)
        {
            foreach (var client in GeneralNetworkManagerScript.INSTANCE.GetClients())
            {
                ((PlayerControllerScript)this.Controllers[client.ControllerID]).MyChar.ShowText(client.Name, _countdownTime);
            }
        }
    }

    /// <summary>
    /// Sets the play zoom exactly, because the countdown lerp only approaches it, clears the light
    /// cookies and restores normal time.
    /// </summary>
    public void Play()
    {
        this.State = SceneStateE.Play;
        this.cam.orthographicSize = this.camStartScale;
        foreach (LightAreaScript lc in this.lights)
            lc.SetCookie(0);

        Time.timeScale = 1f;
    }

    public void Pause()
    {
        // Only a round in play can be paused; Unpause counts back into it.
        if (this.State != SceneStateE.Play)
            return;
        this.State = SceneStateE.Paused;
        // A time scale of 0 stops physics and makes Time.deltaTime zero, which is why Resuming
        // counts with LastDeltaTime.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Leaves the time scale at 0; Resuming counts _unpauseTime down, and resume restores normal
    /// time.
    /// </summary>
    public void Unpause()
    {
        if (INSTANCE.State != SceneStateE.Paused)
            return;
        this.curTimer = _unpauseTime;
        foreach (LightAreaScript lc in this.lights)
            lc.ReturnLight(this.curTimer);
        this.State = SceneStateE.Resuming;
    }

    /// <summary>
    /// winnerUID is the UID of the winner in networked games; offline it carries the single-player
    /// UID and is not read.
    /// </summary>
    public void GameLose(int winnerUID)
    {
        // Starts the loss sequence; LosingOnStage counts curTimer up from 0.
        this.State = SceneStateE.LosingOnStage;
        this.curTimer = 0;
        // Whole seconds from here on, so the time line and TotalScore agree.
        this.GameTime = Mathf.FloorToInt(this.GameTime);

        EncoreButton.SetActive(true);

        // Offline, TotalScore is tomatoes times whole seconds; for example 12 tomatoes over 45 s
        // gives 540. The previous best is read before saving, so Show_Score compares against it.
        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
        {
            this.TotalScore = Mathf.FloorToInt(this.GameTime * this.Score);
            this.lastHighScore = GameManager.GetInstance().GetOfflineHighScore();
            if (this.TotalScore > this.lastHighScore)
            {
                GameManager.GetInstance().SaveHighScore(this.TotalScore);
            }
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Title, "Show's Over");
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line1, "Tomatoes: " + Score.ToString());
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line2, "Time: " + GameTime.ToString("0"));
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line3, "0");
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line4, "High Score: " + this.lastHighScore.ToString());

            // Both achievements are checked only offline, after the score is saved.
            if (TotalScore >= _iotaHighScore)
                GooglePlayServiceManagerScript.INSTANCE.TrySubmitAchievement(GooglePlayServiceManagerScript.Achievement.Achievement3);
            if (Score <= 0 && GameTime >= _zeroTomatoAchievmentTime)
                GooglePlayServiceManagerScript.INSTANCE.TrySubmitAchievement(GooglePlayServiceManagerScript.Achievement.Achievement5);
        }
        else
        {
            // Online the board shows only the time and a win or loss line; ready flags are
            // cleared, so a rematch needs every peer to get ready again.
            this.SubmitHighScoreButton.SetActive(false);
            waitingForRematch = false;
            GeneralNetworkManagerScript.INSTANCE.ResetAllReady();
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Title, "Show's Over");
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line1, string.Empty);
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line2, "Time: " + GameTime.ToString("0"));
            if (GeneralNetworkManagerScript.INSTANCE.LocalUID == winnerUID)
                this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line3, "You Win");
            else
                this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line3, "You Lost");
            this.scoreBoard.SetText(ScoreBoardScript.ScoreBoardTextE.Line4, string.Empty);
        }
    }

    /// <summary>
    /// Ignored outside Play, so further deaths after the round has ended do not end it again;
    /// offline any death ends the game.
    /// </summary>
    public void TomatoLost(CharacterScript charScript)
    {
        if (this.State != SceneStateE.Play)
            return;
        if (!charScript.Lost)
            charScript.Lose();

        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
        {
            GameLose((int)GeneralUID.SINGLE_PLAYER);
        }
        else
        {
            // Only the peer that owns the character announces its death.
            if (charScript.Owner.UID == GeneralNetworkManagerScript.INSTANCE.LocalUID)
            {
                GooglePlayMultiplayerMessenger.SyncDeath(GeneralNetworkManagerScript.INSTANCE.LocalUID);
            }

            if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server)
            {
                //host check for win
                bool haveWon = true;
                // The host declares a win only when exactly one character is still standing; with
                // none standing nobody wins, and the game ends with -1, no player's number.
                CharacterScript winScript = null;
                // With one character still up, winScript is set once and haveWon stays true; with
                // two up, the second one sets haveWon to false.
                foreach (CharacterScript cs in this.Characters)
                {
                    if (!cs.Lost)
                    {
                        if (winScript != null)
                        {
                            haveWon = false;
                        }
                        else
                        {
                            winScript = cs;
                        }
                    }
                }
                if (haveWon)
                {
                    int winnerUID = winScript != null ? winScript.Owner.UID : -1;
                    GooglePlayMultiplayerMessenger.SyncGameOver(winnerUID);
                    GameLose(winnerUID);
                }
            }
        }
    }

    /// <summary>
    /// Refused during LosingOnStage, so a restart cannot cut in before the curtains open.
    /// </summary>
    public void RestartGame()
    {
        if (this.State == SceneStateE.LosingOnStage)
            return;
        waitingForRematch = false;
        waitForRematchTimer = 8000f;
        confetti.Stop();
        foreach (LightAreaScript lc in this.lights)
        {
            lc.ForwardFocus();
            lc.GameRestart();
        }
        if (BasicGUIManagerScript.INSTANCE.Showing)
        {
            BasicGUIManagerScript.INSTANCE.HideLabel();
        }
        if (GoogleAdMobBannerScript.INSTANCE != null)
            GoogleAdMobBannerScript.INSTANCE.Hide();

        // Spawn goals by peer type: offline 10 tomatoes, host 5 tomatoes and 2 cabbages, client
        // none, since TObjectManagerScript does not spawn on clients.
        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
        {
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Tomato] = 10;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Potato] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Eggplant] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Cabbage] = 0;
            GameScoreDisplayObj.SetActive(true);
        }
        else if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server)
        {
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Tomato] = 5;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Potato] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Eggplant] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Cabbage] = 2;
            GameScoreDisplayObj.SetActive(false);
        }
        else
        {
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Tomato] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Potato] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Eggplant] = 0;
            TObjectManagerScript.INSTANCE.GoalCounts[(int)TObjectScript.TObjectTypeE.Cabbage] = 0;
            GameScoreDisplayObj.SetActive(false);
        }

        // Pooled objects and counts are cleared before the characters restart.
        TObjectManagerScript.INSTANCE.ResetAll();
        foreach (CharacterScript cs in this.Characters)
            cs.RestartGame();

        if (curtainOpened)
        {
            this.CurtainRight.SetTrigger("close");
            this.CurtainLeft.SetTrigger("close");
        }

        // Time and score are zeroed and the scoreboard raised before the countdown begins.
        this.GameTime = 0;
        this.Score = 0;
        this.GameScoreDisplayText.text = this.Score.ToString();
        this.scoreBoard.ReelUp();
        countdown();
    }

    /// <summary>
    /// The returned index is the light's position in lights, which SyncLight uses.
    /// </summary>
    public int RegisterLight(LightAreaScript newLight)
    {
        this.lights.Add(newLight);
        return this.lights.Count - 1;
    }

    /// <summary>
    /// script is not read; every call adds to the one shared Score.
    /// </summary>
    public void GetScore(CharacterScript script, int add)
    {
        this.Score += add;
    }

    public void RegisterCharacter(CharacterScript newChara)
    {
        this.Characters.Add(newChara);
    }

    /// <summary>
    /// The returned index becomes a client's ControllerID.
    /// </summary>
    protected int registerController(PlayerControllerScript newCont)
    {
        this.Controllers.Add(newCont);
        return this.Controllers.Count - 1;
    }

    /// <summary>
    /// Init counts this down before the first start.
    /// </summary>
    protected void init()
    {
        this.curTimer = _initTime;
    }

    protected void resume()
    {
        this.State = SceneStateE.Play;
        Time.timeScale = 1f;
        foreach (LightAreaScript lc in this.lights)
            lc.SetCookie(0);
    }

    /// <summary>
    /// Offline it counts the board's total from 0 to TotalScore over 2 seconds and arms the record
    /// check; online it plays confetti at once and marks the check done.
    /// </summary>
    protected void showScore()
    {
        this.State = SceneStateE.Show_Score;
        if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
        {
            this.recordCheck = false;
            //set lerp score
            this.scoreBoard.LerpTotalScoreLine.LerpNumber(0, this.TotalScore, 2f);
        }
        else
        {
            this.recordCheck = true;
            this.confetti.Play();
        }
    }

    /// <summary>
    /// Sets the light's direction from a synced vector, normalised; a zero vector stays zero.
    /// </summary>
    public void SyncLight(int index, Vector2 dir)
    {
        var l = (LightAreaScript)lights[index];
        l.dir = dir.normalized;
    }

    /// <summary>
    /// Allowed only once the loss camera move or the score display is under way. It hides the
    /// encore button, sends rematch and ready messages, marks this peer ready locally and starts
    /// the 15 second wait that Show_Score counts down.
    /// </summary>
    public void WaitForRematchReplay()
    {
        if (State != SceneStateE.Show_Score && State != SceneStateE.Losing2)
        {
            return;
        }
        this.EncoreButton.SetActive(false);
        this.waitingForRematch = true;
        GooglePlayMultiplayerMessenger.SyncRematch(GeneralNetworkManagerScript.INSTANCE.LocalUID);
        GooglePlayMultiplayerMessenger.SyncReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
        GeneralNetworkManagerScript.INSTANCE.ClientReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
        BasicGUIManagerScript.INSTANCE.ShowLabel("Re-match request sent, auto disconnects in 15 seconds");
        this.waitForRematchTimer = 15f;
    }

    public void RequestingRematch()
    {
        if (State != SceneStateE.Show_Score && State != SceneStateE.Losing2)
        {
            return;
        }
        // The dialog reports the chosen button back to RspRematch on this object, by method name.
        BasicGUIManagerScript.INSTANCE.DialogBox("Opponent request a re-match!", this.gameObject, "RspRematch", "Decline", "Accept");
    }

    /// <summary>
    /// Button 0 declines and does nothing; button 2 accepts, doing the ready steps of
    /// WaitForRematchReplay without sending a rematch request; other values do nothing.
    /// </summary>
    public void RspRematch(int button)
    {
        if (button == 0)
        {
            //decline
        }
        else if (button == 2)
        {
            GooglePlayMultiplayerMessenger.SyncReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
            GeneralNetworkManagerScript.INSTANCE.ClientReady(GeneralNetworkManagerScript.INSTANCE.LocalUID);
            this.waitingForRematch = true;
            this.waitForRematchTimer = 15f;
            this.EncoreButton.SetActive(false);
        }
    }

    /// <summary>
    /// Waits half a second between the host's start broadcast and its own restart.
    /// </summary>
    protected IEnumerator delayStart()
    {
        yield return new WaitForSeconds(0.5f);
        RestartGame();
    }
}
