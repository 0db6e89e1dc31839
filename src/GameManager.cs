/*
 * A lazily created plain singleton, not a component, that holds player settings and session-wide
 * behaviour. The private constructor loads the loading-screen textures and reads the high score,
 * the encore count, the control sensitivity and the tilt offset from PlayerPrefs. Scene changes,
 * the loading overlay, the Google Play connection callbacks and the saving of settings all go
 * through the one instance that GetInstance returns.
 */
using UnityEngine;

public class GameManager
{
	public int ControlSensitivity = 5;
	
	private static GameManager instance;
	private int offlineHighScore = -1;
	
	public bool Presented;
	public Vector3 Acc;
	public Vector2 Offset;
	
	private int curLoadImage;
	private Texture2D[] loadImages;
	private Texture2D loadCentreImage;
	
	private int encored;
	private GameManager()
	{
		curLoadImage = 0;
		loadImages = new Texture2D[1];
		loadImages[0] = (Texture2D)Resources.Load("GUITextures/background_colour 1", typeof(Texture2D));
		loadCentreImage = (Texture2D)Resources.Load("GUITextures/loading_01", typeof(Texture2D));
		offlineHighScore = PlayerPrefs.GetInt("OfflineHigh", 0);
		encored = PlayerPrefs.GetInt("Encored", 0);
		
		ControlSensitivity = PlayerPrefs.GetInt("ContSense", 5);
		// The defaults here (sensitivity 5, offset 0 / -0.2) are the same ones that
		// DefaultControlSetting restores.
		Offset = new Vector2(PlayerPrefs.GetFloat("XOffset", 0), PlayerPrefs.GetFloat("YOffset", -0.2F));
	}
	public static GameManager GetInstance()
	{
		if (instance == null)
			return instance = new GameManager();
		return instance;
	}
	
	public void ToSurvival()
	{
		Application.LoadLevel("Survival");
	}
	public void ToMenu()
	{
		// Any multiplayer session is disconnected before the menu scene loads.
		if(GeneralNetworkManagerScript.INSTANCE.PeerType != NetworkPeerType.Disconnected)
			GooglePlayServiceManagerScript.INSTANCE.DisconnectMultiplayer();
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Draws only while a level is loading. It paints the background full screen and centres the
	/// loading image. For example, with a width of 1280 and an image 256 wide, x = 640 - 128 = 512.
	/// </summary>
	public void OnGUI()
	{
		if(Application.isLoadingLevel)
		{
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), loadImages[curLoadImage]);
			GUI.DrawTexture(new Rect((Screen.width>>1)-(loadCentreImage.width>>1),
				(Screen.height>>1)-(loadCentreImage.height>>1), 
				loadCentreImage.width, loadCentreImage.height), loadCentreImage);
		}
	}
	
	public void GooglePlayConnecting()
	{
		if(MainMenuScript.INSTANCE != null)
			MainMenuScript.INSTANCE.DisableButtons();
	}
	public void GooglePlayConnected()
	{
		if(BasicGUIManagerScript.INSTANCE.Showing)
			BasicGUIManagerScript.INSTANCE.HideLabel();
		
		if(MainMenuScript.INSTANCE != null)
			MainMenuScript.INSTANCE.EnableButtons();	
	}
	public void GooglePlayFailToConnect()
	{
		if(BasicGUIManagerScript.INSTANCE.Showing)
			BasicGUIManagerScript.INSTANCE.HideLabel();
		
		if(MainMenuScript.INSTANCE != null)
		{
			MainMenuScript.INSTANCE.EnableButtons();	
			// The failure alert appears only when the menu is in its Third state. Elsewhere the
			// buttons are simply re-enabled.
			if(MainMenuScript.INSTANCE.state == MainMenuScript.MenuState.Third)
				AlertMessage("Connection failed, try again later");
		}
	}
	
	public void AlertMessage(string message)
	{
		BasicGUIManagerScript.INSTANCE.MessageBox(message, null, "", "OK", 4.5F);
	}
	
	public int GetOfflineHighScore()
	{
		// A cached value of zero or less causes PlayerPrefs to be read again on every call.
		if(offlineHighScore <= 0)
			offlineHighScore = PlayerPrefs.GetInt("OfflineHigh", 0);
		return offlineHighScore;
	}
	public void SaveHighScore(int overwrite)
	{
		offlineHighScore = overwrite;
		PlayerPrefs.SetInt("OfflineHigh", overwrite);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Counts encores. From the 50th on, every call submits the achievement and the count is no
	/// longer written. Below 50 the count is saved at once.
	/// </summary>
	public void Encored()
	{
		encored++;
		if(encored >= 50)
		{

			GooglePlayServiceManagerScript.INSTANCE.TrySubmitAchievement
				(GooglePlayServiceManagerScript.Achievement.Achievement4);
		}
		else
		{
			PlayerPrefs.SetInt("Encored", encored);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Resets the values in memory only. SaveControlSettings has to be called to persist them.
	/// </summary>
	public void DefaultControlSetting()
	{
		ControlSensitivity = 5;
		Offset.x = 0;
		Offset.y = -0.2F;
	}
	/// <summary>
	/// Takes whatever accelerometer reading was last stored in Acc as the new neutral tilt.
	/// </summary>
	public void CalibrateTiltControl()
	{
		Offset.x = Acc.x;
		Offset.y = Acc.y;
	}
	public void ControlSensitivityUp()
	{
		// Together with ControlSensitivityDown, this keeps sensitivity within 1 to 10.
		ControlSensitivity = Mathf.Min(10, ControlSensitivity+1);
	}
	public void ControlSensitivityDown()
	{
		ControlSensitivity = Mathf.Max(1, ControlSensitivity-1);
	}
	public void SaveControlSettings()
	{
		// Uses the same keys that the constructor reads, so the saved values load on the next
		// start.
		PlayerPrefs.SetInt("ContSense", ControlSensitivity);
		PlayerPrefs.SetFloat("XOffset", Offset.x);
		PlayerPrefs.SetFloat("YOffset", Offset.y);
		
		PlayerPrefs.Save();
	}
}
