/*
 * Creates one persistent AdMob banner at startup and keeps it hidden until Show is called. Awake
 * picks the unit ID by platform, builds the request with a test device when TestingOnly is set,
 * starts loading, then hides the banner; Show and Hide only toggle its visibility.
 */
using UnityEngine;
using GoogleMobileAds.Api; 

public class GoogleAdMobBannerScript : MonoBehaviour {
	
	public static GoogleAdMobBannerScript INSTANCE = null;
	public bool TestingOnly;

	public AdPosition AdPos = AdPosition.Bottom;
	
	public string AndroidAdID;
	public string IPhoneAdID;
    private BannerView bannerView;

    private string adUnitId;
	
	// Use this for initialization
	void Awake ()
	{
		if (INSTANCE != null)
		{
			// A duplicate destroys itself, so only the first banner is ever created.
			DestroyImmediate(this.gameObject);
			return;
		}
		INSTANCE = this;
		DontDestroyOnLoad(this.gameObject);
		
		// An iPhone asks with its own unit ID, every other device with the Android one.
		adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? IPhoneAdID : AndroidAdID;
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPos);
		AdRequest request = null;
		
		if (TestingOnly)
		{
			request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID").Build();
		}
		else
		{
			request = new AdRequest.Builder().Build();
		}
        bannerView.LoadAd(request);
        // The ad keeps loading while hidden.
        Hide();
    }
	void Start () {
	}

    public void Show()
    {
        bannerView.Show();
    }
    public void Hide()
    {
        bannerView.Hide();
    }
	
}
