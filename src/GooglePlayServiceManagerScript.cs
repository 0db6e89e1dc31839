/*
 * Persistent singleton that gates the Google Play Games features (achievements, leaderboard, high
 * score, two-player real-time rooms) behind an opt-in stored in PlayerPrefs, internet reachability
 * and sign-in. Each public entry point checks State and connectivity, then either acts, asks the
 * player to turn the service on via ShowControlPanel, or calls Authenticate with its own method
 * name so a successful sign-in re-invokes it through SendMessage. Dialog answers come back as Rsp*
 * methods called by name on this game object. As the RealTimeMultiplayerListener it turns room
 * events into calls on the network manager and status boxes, and forwards received data to the
 * multiplayer messenger.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class GooglePlayServiceManagerScript : MonoBehaviour, RealTimeMultiplayerListener {
	protected const bool _multiplayerEnabled = true;

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so this refers to the first
	/// instance to wake.
	/// </summary>
	public static GooglePlayServiceManagerScript INSTANCE;
	/// <summary>
	/// Ordinals are stored in PlayerPrefs under "UseGooglePlay": Undetermined is 0 up to
	/// EnabledConnected at 4, and delayInitConnect compares them numerically.
	/// </summary>
	public ServiceState State = ServiceState.Undetermined;

	/// <summary>
	/// Invitation awaiting a yes/no answer; while set, Update keeps offering the prompt whenever no
	/// GUI box is showing, until RspMultiInviteReq clears it.
	/// </summary>
	protected Invitation mIncomingInvitation;

	public enum Achievement {
		Achievement1,
		Achievement2,
		Achievement3,
		Achievement4,
		Achievement5
	}

	public enum ServiceState {
		Undetermined,
		Disabled,
		EnabledNotConnected,
		EnabledConnecting,
		EnabledConnected
	}

	/// <summary>
	/// Keeps a single instance across scene loads: a second copy is destroyed at once, before it
	/// can overwrite INSTANCE.
	/// </summary>
	protected void Awake() {
		if(INSTANCE != null) {
			DestroyImmediate(gameObject);
			return;
		}

		INSTANCE = this;
		DontDestroyOnLoad(gameObject);
	}

	protected void Start() {
		// Restores the saved opt-in, defaulting to Disabled when nothing is saved;
		// EnableGooglePlay saves EnabledNotConnected, so a player who opted in starts in that
		// state.
		State = (ServiceState)PlayerPrefs.GetInt("UseGooglePlay", (int)ServiceState.Disabled);
		// Activate makes the Play Games platform Social.Active, which the casts to
		// PlayGamesPlatform elsewhere depend on.
		PlayGamesPlatform.Activate();

		StartCoroutine(delayInitConnect());
	}

	protected void Update() {
		// Shows the pending invitation prompt on the first frame the GUI is free;
		// OnInvitationReceived defers it to here when another box is up.
		if(mIncomingInvitation == null)
			return;
		if(BasicGUIManagerScript.INSTANCE.Showing)
			return;

		BasicGUIManagerScript.INSTANCE.DialogBox(mIncomingInvitation.Inviter.DisplayName+" has invited you to play!", gameObject, "RspMultiInviteReq", "Deline","Accept", "", 4.5f);
	}

	public void ViewAchievementUI() {
		// Only EnabledConnected or EnabledNotConnected may proceed; Disabled, Undetermined and
		// EnabledConnecting fall through to the opt-in panel.
		if(State == ServiceState.EnabledConnected || State == ServiceState.EnabledNotConnected) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				if(((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
					Social.ShowAchievementsUI();
				} else {
					// Signs in first and, on success, re-invokes this method by name so the UI
					// opens then.
					Authenticate("ViewAchievementUI");
				}
				
			} else {
				GameManager.GetInstance().AlertMessage("No internet access detected, try again later");
			}
		} else {
			ShowControlPanel();
		}
	}

	public void ViewLeaderBoardUI() {
		if(State == ServiceState.EnabledConnected || State == ServiceState.EnabledNotConnected) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				if(((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
					Social.ShowLeaderboardUI();
				} else {
					Authenticate("ViewLeaderBoardUI");
				}
			} else {
				GameManager.GetInstance().AlertMessage("No internet access detected, try again later");
			}
		} else {
			ShowControlPanel();
		}
	}

	public void StartMultiplayer() {
		bool allowStart = false;

		if(State == ServiceState.EnabledConnected || State == ServiceState.EnabledNotConnected) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				if(((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
					allowStart = true;
				} else {
					Authenticate("StartMultiplayer");
				}
			} else {
				GameManager.GetInstance().AlertMessage("No internet access detected, try again later");
			}
		} else {
			ShowControlPanel();
		}

		// The player's choice is handled by RspMultiMode.
		if(allowStart)
			BasicGUIManagerScript.INSTANCE.DialogBox("Online Multiplayer\r\n(Warning: experimental function, could be unstable)\r\n\r\nAuto Match:\r\nPlay with a random person.\r\n\r\nVia Invite:\r\nInvite/Accept a friend to play with.", gameObject, "RspMultiMode", "Auto Match", "Cancel", "Via Invite", 9f);
	}

	/// <summary>
	/// Signs in through Social.localUser and updates State and the GameManager on each outcome.
	/// ToRunOnSuccess names a method on this game object to call with input after success, e.g.
	/// Authenticate("TrySubmitHighScore", 1200) resubmits 1200 once signed in; the empty default
	/// runs nothing. In the editor it returns without touching State.
	/// </summary>
	public void Authenticate(string ToRunOnSuccess="", object input=null) {
		if(Application.isEditor)
			return;

		State = ServiceState.EnabledConnecting;
		GameManager.GetInstance().GooglePlayConnecting();

		Social.localUser.Authenticate((bool success) => {
			if(success) {
				State = ServiceState.EnabledConnected;

				// Invitations are listened for only after a successful sign-in.
				PlayGamesPlatform.Instance.RegisterInvitationDelegate(OnInvitationReceived);

				GameManager.GetInstance().GooglePlayConnected();

				if(ToRunOnSuccess != "") { 
					gameObject.SendMessage(ToRunOnSuccess, input);
				}
			} else {
				State = ServiceState.EnabledNotConnected;

				GameManager.GetInstance().GooglePlayFailToConnect();
			}
		});
	}

	public void ShowControlPanel() {
		BasicGUIManagerScript.INSTANCE.DialogBox("Use Google Play Service?\r\n\r\n(Requires Google Plus Account)\r\n\r\n- Multiplayer\r\n- Leaderboards\r\n- Achievments", gameObject, "RspEnableGooglePlay", "Off", "On", "", 8f);
	}

	/// <summary>
	/// Saves the opt-in as EnabledNotConnected and signs in when online and not yet authenticated;
	/// offline it only sets State, so a later entry point can sign in. PlayerPrefs.Save persists
	/// the choice at once.
	/// </summary>
	public void EnableGooglePlay() {
		PlayerPrefs.SetInt("UseGooglePlay", (int)ServiceState.EnabledNotConnected);

		if(Application.internetReachability != NetworkReachability.NotReachable) {
			if(!Social.localUser.authenticated && Social.Active is PlayGamesPlatform && !((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
				Authenticate("");
			}
		} else {
			State = ServiceState.EnabledNotConnected;
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Signs out if signed in, then saves Disabled so Start and delayInitConnect skip sign-in on
	/// later launches.
	/// </summary>
	public void DisableGooglePlay() {
		if(Social.Active is PlayGamesPlatform && ((PlayGamesPlatform)Social.Active).IsAuthenticated())
			((PlayGamesPlatform)Social.Active).SignOut();
		State = ServiceState.Disabled;

		PlayerPrefs.SetInt("UseGooglePlay", (int)ServiceState.Disabled);
		PlayerPrefs.Save();
	}

	public void TrySubmitHighScore(int score) {
		if(State == ServiceState.EnabledConnected || State == ServiceState.EnabledNotConnected) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				if(((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
					// The report's outcome is shown to the player either way.
					Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool submitSuccess) => {
						if(submitSuccess) {
							GameManager.GetInstance().AlertMessage("High score submitted!");
						} else {
							GameManager.GetInstance().AlertMessage("High score failed to submit, please try again later");
						}
					});
				} else {
					Authenticate("TrySubmitHighScore", score);
				}
			} else {
				GameManager.GetInstance().AlertMessage("No internet access detected, try again later");
			}
		} else {
			ShowControlPanel();
		}
	}

	public void TrySubmitAchievement(Achievement ach) {
		// Maps the enum to its achievement ID; a value matching no case leaves AchID empty.
		string AchID = "";
		switch(ach) {
			case Achievement.Achievement1:
				AchID = "YOUR_ACHIEVEMENT_1_ID";
			break;
			case Achievement.Achievement2:
				AchID = "YOUR_ACHIEVEMENT_2_ID";
			break;
			case Achievement.Achievement3:
				AchID = "YOUR_ACHIEVEMENT_3_ID";
			break;
			case Achievement.Achievement4:
				AchID = "YOUR_ACHIEVEMENT_4_ID";
			break;
			case Achievement.Achievement5:
				AchID = "YOUR_ACHIEVEMENT_5_ID";
			break;
		}

		// Unlike the other entry points, a disabled service is skipped silently here instead of
		// opening the panel.
		if(State == ServiceState.EnabledConnected || State == ServiceState.EnabledNotConnected) {
			if(Application.internetReachability != NetworkReachability.NotReachable) {
				if(((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
					// Progress 100 unlocks the achievement; the callback ignores the outcome.
					Social.ReportProgress(AchID, 100f, (bool submitSuccess) => {
					});
				} else {
					Authenticate("TrySubmitAchievement", ach);
				}
			} else {
				GameManager.GetInstance().AlertMessage("No internet access detected, try again later");
			}
		}
	}

	/// <summary>
	/// Auto-accept invitations are joined at once; others are stored and prompted now, or later by
	/// Update if a box is already showing.
	/// </summary>
	public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept) {
		Debug.Log("Invitation received from: "+invitation.Inviter.DisplayName);

		if(shouldAutoAccept) {
			PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, this);
		} else {
			if(BasicGUIManagerScript.INSTANCE.Showing) {
				mIncomingInvitation = invitation;
			} else {
				mIncomingInvitation = invitation;
				BasicGUIManagerScript.INSTANCE.DialogBox(mIncomingInvitation.Inviter.DisplayName+" has invited you to play!", gameObject, "RspMultiInviteReq", "Deline","Accept", "", 4.5f);
			}
		}
	}

	/// <summary>
	/// Below 100 a cancelable searching box appears unless another box is up; at 100 or more
	/// nothing is shown.
	/// </summary>
	public void OnRoomSetupProgress(float progress) {
		if(progress >= 100) {

		} else {
			if(!BasicGUIManagerScript.INSTANCE.Showing)
				BasicGUIManagerScript.INSTANCE.MessageBox("Looking for players... ", gameObject, "RspMultiCancel", "Cancel", 4.5f);
		}

		Debug.Log("Set up progress: "+progress);
	}

	/// <summary>
	/// On success, if the first entry in the connected-participant list is self, this device sets
	/// up the server, otherwise a client. Every participant, self included, is then registered with
	/// the network manager.
	/// </summary>
	public void OnRoomConnected(bool success) {
		if(success) {
			Participant self = PlayGamesPlatform.Instance.RealTime.GetSelf();
			List<Participant> Participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();

			if(Participants[0].Equals(self)) {
				GeneralNetworkManagerScript.INSTANCE.SetupServer();
			} else {
				GeneralNetworkManagerScript.INSTANCE.SetupClient();
			}

			GeneralNetworkManagerScript.INSTANCE.SetUpOwnClient(self.ParticipantId);

			foreach(Participant p in Participants) {
				GeneralNetworkManagerScript.INSTANCE.AddClient(p.ParticipantId, p.DisplayName);
			}

			// Counts against a two-player room, matching the one-opponent games created in
			// RspMultiMode and RspMultiInvite.
			BasicGUIManagerScript.INSTANCE.MessageBox("Waiting for players..."+Participants.Count+"/2", gameObject, "RspMultiCancel", "Cancel", 4.5f);
			SoundManagerScript.INSTANCE.PlaySound(SoundManagerScript.Sound.TomatoSplash2);
		} else {
			BasicGUIManagerScript.INSTANCE.MessageBox("Google Play Service Error, may need restart app", gameObject, "", "OK", 4.5f);
		}
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
		GooglePlayMultiplayerMessenger.RecieveMessage(data);
	}

	/// <summary>
	/// Drops messages when no room is connected; an empty participantId broadcasts to every peer,
	/// otherwise only that peer receives it.
	/// </summary>
	public void OnRealTimeMessageSend(byte[] message, bool isReliable, string participantId="") {
		if(!PlayGamesPlatform.Instance.RealTime.IsRoomConnected()) {
			return;
		}

		if(participantId == "")
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(isReliable, message);
		else
			PlayGamesPlatform.Instance.RealTime.SendMessage(isReliable, participantId, message);
	}

	public void OnLeftRoom() {
		GeneralNetworkManagerScript.INSTANCE.Disconnect();
		BasicGUIManagerScript.INSTANCE.MessageBox("Disconnected from the room", gameObject, "RspDC", "OK", 4.5f);
	}

	/// <summary>
	/// Peers joining later are added with an empty display name.
	/// </summary>
	public void OnPeersConnected(string[] participantIds) {
		foreach(string pid in participantIds) {
			GeneralNetworkManagerScript.INSTANCE.AddClient(pid, "");
		}
	}

	public void OnPeersDisconnected(string[] participantIds) {
		// Builds text like "p1, p2, " so the box reads "p1, p2, have disconnected from the room".
		string pids = "";
		foreach(string pid in participantIds)
			pids += pid+", ";

		BasicGUIManagerScript.INSTANCE.MessageBox(pids+"have disconnected from the room", gameObject, "RspPeerDC", "OK", 4.5f);
	}

	// RESPONDS ----------------
	public void RspMultiMode(int buttonPressed) {
		// Leaves any open room first so a new match starts fresh. The handlers here read index 0
		// as the first label given to DialogBox, 2 as the second and 1 as the third: here 0 is
		// Auto Match and 1 is Via Invite.
		if(PlayGamesPlatform.Instance.RealTime != null && PlayGamesPlatform.Instance.RealTime.IsRoomConnected()) {
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}

		if(buttonPressed == 0) {
			// Quick game with exactly one random opponent and variant 0.
			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
			BasicGUIManagerScript.INSTANCE.MessageBox("Starting multiplayer and looking for players...", gameObject, "RspMultiCancel", "Cancel", 4.5f);
		} else if(buttonPressed == 1) {
			// The answer comes to RspMultiInvite.
			BasicGUIManagerScript.INSTANCE.DialogBox("Choose method.", gameObject, "RspMultiInvite", "Invite", "Cancel", "Accept Invite", 4.5f);
		}
	}

	public void RspMultiInvite(int buttonPressed) {

		if(PlayGamesPlatform.Instance.RealTime.IsRoomConnected()) {
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}

		if(buttonPressed == 0) {
			// 0 (Invite) opens the invite screen for exactly one opponent; 1 (Accept Invite) opens
			// the invitation inbox.
			PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(1, 1, 0, this);
		} else if(buttonPressed == 1) {
			PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
		}
	}

	/// <summary>
	/// Any button in the searching or waiting boxes abandons the room.
	/// </summary>
	public void RspMultiCancel(int buttonPressed) {
		if(PlayGamesPlatform.Instance != null) {
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
	}

	/// <summary>
	/// 0 declines and 2 accepts; the invitation is cleared in every case so Update stops prompting.
	/// </summary>
	public void RspMultiInviteReq(int buttonPressed) {
		if(buttonPressed == 0) {
			PlayGamesPlatform.Instance.RealTime.DeclineInvitation(mIncomingInvitation.InvitationId);
		} else if(buttonPressed == 2) {
			PlayGamesPlatform.Instance.RealTime.AcceptInvitation(mIncomingInvitation.InvitationId, this);
		}

		mIncomingInvitation = null;
	}

	public void DisconnectMultiplayer() {
		if(PlayGamesPlatform.Instance != null) {
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
	}

	/// <summary>
	/// 0 is Off and 2 is On; any other index changes nothing.
	/// </summary>
	public void RspEnableGooglePlay(int buttonPressed) {
		if(buttonPressed == 0) {
			DisableGooglePlay();
		} 

		if(buttonPressed == 2) {
			EnableGooglePlay();
		}
	}

	public void RspPeerDC(int button) {
		if(PlayGamesPlatform.Instance != null) {
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
	}

	public void RspDC(int button) {
		// Returns to the menu once the player acknowledges leaving the room.
		GameManager.GetInstance().ToMenu();
	}

	/// <summary>
	/// Waits one second after Start, then signs in if the saved value is EnabledNotConnected (2) or
	/// higher, the device is online and not already authenticated. Unlike Start, a missing key
	/// reads as 0 here, which is below the threshold.
	/// </summary>
	protected IEnumerator delayInitConnect() {
		yield return new WaitForSeconds(1f);

		int useGooglePlay = PlayerPrefs.GetInt("UseGooglePlay", 0);
		if(useGooglePlay >= (int)ServiceState.EnabledNotConnected && Application.internetReachability != NetworkReachability.NotReachable && !((PlayGamesPlatform)Social.Active).IsAuthenticated()) {
			Authenticate("");
		}
	}
}
