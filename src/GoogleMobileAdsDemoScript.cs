/*
 * Keeps one persistent ad object that loads and shows banner and interstitial ads from Google
 * Mobile Ads, and interstitial and rewarded-video ads from Chartboost. Awake makes the first
 * instance the shared Instance and destroys later copies. Start then caches both Chartboost ad
 * types and begins loading the banner and both Google interstitials. Public methods such as showI
 * and showCB start short coroutines that show whatever is cached; when nothing is ready, they
 * probe the network before requesting a new ad. Google close and leave-application callbacks
 * destroy and reload the interstitials, and Chartboost close callbacks re-cache their ad type, so
 * a fresh ad is waiting for the next show.
 */
#region

using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;

#endregion

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    #region Private Fields

    /// <summary>
    /// Created only in RequestBanner, which only Start calls; showB and HideBannerAds use whatever
    /// object that call left here.
    /// </summary>
    private BannerView bannerView;
    private InterstitialAd interstitial;
    /// <summary>
    /// Second Google interstitial, built like interstitial and wired to the same handlers, so a
    /// close or leave event from either one reloads both.
    /// </summary>
    private InterstitialAd interstitialVideo;
    /// <summary>
    /// Set by the first Awake and never cleared here; any later copy that reaches Awake destroys
    /// its own GameObject instead.
    /// </summary>
    private static GoogleMobileAdsDemoScript instance = null;
    #endregion

	/// <summary>
	/// Chartboost caching is requested first, then each Google ad gets a new object and starts
	/// loading; all loads finish asynchronously through the event handlers.
	/// </summary>
	void Start () {
		Request_ChartBoostInt ();
		Request_ChartBoostVideo ();
		this.RequestBanner();
		this.RequestInterstitial();
		this.RequestInterstitialVideo();
	}
	
	public void ShowStartAppIntertial(){
	}
		
	
	public static GoogleMobileAdsDemoScript Instance {
		get {
			return instance;
		}
	}

	void Awake(){
		// Another instance already holds the role, so this copy's whole GameObject is removed and
		// the rest of Awake is skipped.
		if(instance != null && instance!=this){
			Destroy(this.gameObject);
			return;
		}
		else {
			instance = this;
		}
		// Only the kept instance reaches this line; surviving scene loads is what keeps Instance
		// pointing at a live object across scenes.
		DontDestroyOnLoad(this.gameObject);
	}

    #region Public Methods

	public void showB(){


		bannerView.Show();

	}

	public void HideBannerAds(){
		this.bannerView.Hide();
	}

	public void showI(){
		this.ShowInterstitial ();
	}

	public void showIV(){
		this.ShowInterstitialVideo ();
	}

	/// <summary>
	/// Shows only a Chartboost interstitial, while showI and showIV also try a Google interstitial
	/// after it.
	/// </summary>
	public void showCB(){
		this.ShowCBPause ();
	}
		
    /// Creates an instance of an interstitial ad, sets up ad event callbacks and
    /// requests a new interstitial advertisement.
    private void RequestInterstitialVideo()
    {

        // RequestInterstitial uses the same ID string, so both interstitial objects request from
        // one ad unit.
        string AdIdIterstitialVideoID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Create an interstitial ad with the given ad unit ID.
        this.interstitialVideo = new InterstitialAd(AdIdIterstitialVideoID);

        // Register for ad events.

        // Called when an ad request has successfully loaded.
        this.interstitialVideo.AdLoaded += HandleInterstitialLoaded;

        // Called when an ad request failed to load.
        this.interstitialVideo.AdFailedToLoad += HandleInterstitialFailedToLoad;

        // Called when an ad is shown.
        this.interstitialVideo.AdOpened += HandleInterstitialOpened;

        // Called when the ad is closing.
        this.interstitialVideo.AdClosing += HandleInterstitialClosing;

        // Called when the ad is closed.
        this.interstitialVideo.AdClosed += HandleInterstitialClosed;

        // Called when the ad click caused the user to leave the application.
        this.interstitialVideo.AdLeftApplication += HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        this.interstitialVideo.LoadAd(createAdRequest());


    }



    /// Creates a new banner view and loads an advertisement on it.
    private void RequestBanner()
    {
        // The banner below is sized with SmartBanner, anchored to the bottom, and starts loading
        // at once, before showB is ever called.
        string AdIdBannerViewUnitId = "YOUR_BANNER_AD_UNIT_ID";

        // Create an empty banner view.
        this.bannerView = new BannerView(AdIdBannerViewUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Register for ad events.
        this.bannerView.AdLoaded += this.HandleAdLoaded;
        // These handlers only log and never reload, so the banner is requested once per instance,
        // from Start.
        this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.AdOpened += this.HandleAdOpened;
        this.bannerView.AdClosing += this.HandleAdClosing;
        this.bannerView.AdClosed += this.HandleAdClosed;
        this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;

        // Load a banner ad.

        this.bannerView.LoadAd(this.createAdRequest());

    }

    /// Creates an instance of an interstitial ad, sets up ad event callbacks and
    /// requests a new interstitial advertisement.
    private void RequestInterstitial()
    {

        // The field is overwritten without destroying the previous object; every caller that
        // reloads it calls Destroy on the old one first.
        string AdIdIterstitialADID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Create an interstitial ad with the given ad unit ID.
        this.interstitial = new InterstitialAd(AdIdIterstitialADID);

        // Register for ad events.

        // Called when an ad request has successfully loaded.
        this.interstitial.AdLoaded += HandleInterstitialLoaded;

        // Called when an ad request failed to load.
        this.interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;

        // Called when an ad is shown.
        this.interstitial.AdOpened += HandleInterstitialOpened;

        // Called when the ad is closing.
        this.interstitial.AdClosing += HandleInterstitialClosing;

        // Called when the ad is closed.
        this.interstitial.AdClosed += HandleInterstitialClosed;

        // Called when the ad click caused the user to leave the application.
        this.interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        this.interstitial.LoadAd(createAdRequest());


    }


    /// Creates an AdRequest.
    private AdRequest createAdRequest()
    {
        // Every Google load builds a fresh request through this method, so the test devices,
        // keyword and targeting values below apply to the banner and both interstitials alike.
        return new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }


    #region Interstitial callback handlers

    /// Shows the interstitial ad.
    private void ShowInterstitial()
    {
		// The coroutine adds a short delay before anything is shown.
		StartCoroutine (addIntertioal());
    }

	private IEnumerator addIntertioal()
	{
		// Real time, so the ad still shows when the pause screen has stopped game time.
		yield return new WaitForSecondsRealtime(0.2f);

		// Chartboost is tried first; if nothing is cached at HomeScreen, a background connectivity
		// check re-caches one for a later call instead of showing now.
		if (Chartboost.hasInterstitial(CBLocation.HomeScreen))
		{
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}else{
			this.Request_ChartBoostInt_Chek_Conn();
		}


		// The Google interstitial is checked independently of the Chartboost result, so when both
		// networks have an ad ready, one call shows both.
		if (this.interstitial.IsLoaded()) {
			this.interstitial.Show();
		} else {
			print ("Interstitial is not ready yet.");
			// The reload happens only if the network probe succeeds; otherwise the next show
			// attempt starts another probe.
			this.Request_GoogleADS_Chek_Conn ();
		}
	}

    /// Shows the interstitial ad.
    private void ShowInterstitialVideo()
    {
		StartCoroutine (addIntertioalVideo());
    }

	private IEnumerator addIntertioalVideo()
	{
		// Unlike the other two show coroutines, this wait counts scaled game time, so with
		// Time.timeScale at 0 it does not end until time runs again.
		yield return new WaitForSeconds(0.2f);

		if (Chartboost.hasInterstitial(CBLocation.HomeScreen))
		{
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}else{
			this.Request_ChartBoostInt_Chek_Conn();
		}


		// The fallback below rebuilds only interstitial, because checkInternetConnectionGoogle
		// touches just that field; interstitialVideo keeps its current object.
		if (this.interstitialVideo.IsLoaded()) {
			this.interstitialVideo.Show();
		} else {
			print ("Interstitial is not ready yet.");
			this.Request_GoogleADS_Chek_Conn ();
		}
	}
		
	private void ShowCBPause(){
		StartCoroutine (addCB());
	}

	private IEnumerator addCB()
	{
		// Real time: pauseClick stops game time right after asking for this ad.
		yield return new WaitForSecondsRealtime(0.2f);

		if (Chartboost.hasInterstitial(CBLocation.HomeScreen))
		{
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}else{
			this.Request_ChartBoostInt_Chek_Conn();
		}
	}




    public void HandleAdLoaded(System.Object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(System.Object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    private void HandleAdClosing(System.Object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(System.Object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(System.Object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(System.Object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(System.Object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(System.Object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(System.Object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");

		// Both Google interstitials subscribe here, so closing either one destroys and re-requests
		// both; the new objects get these same handlers attached again.
		this.interstitial.Destroy ();
		this.interstitialVideo.Destroy ();

		this.RequestInterstitial ();
		this.RequestInterstitialVideo ();
    }

    public void HandleInterstitialClosed(System.Object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");

		this.interstitial.Destroy ();
		this.interstitialVideo.Destroy ();

		this.RequestInterstitial ();
		this.RequestInterstitialVideo ();
    }


    public void HandleInterstitialLeftApplication(System.Object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");

		// Same destroy-and-reload reset as on close, run when an ad click takes the user out of
		// the app.
		this.interstitial.Destroy ();
		this.interstitialVideo.Destroy ();

		this.RequestInterstitial ();
		this.RequestInterstitialVideo ();
    }

    #endregion Interstitial callback handlers

	/// <summary>
	/// Opens a fixed store page through Application.OpenURL.
	/// </summary>
	public void moreGame(){
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
	}

	public void rateUs(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.examplestudio.policeflyingcarsimulatorPRO");
	}

    #endregion

    #region HelperMethods
//--------------------------------------- all CHARTS BOAST ADS CODE
	private void OnEnable()
	{
		// Subscribing here and removing the same delegates in OnDisable keeps one subscription per
		// enable cycle; Chartboost's events are static, so handlers left attached would keep this
		// object referenced and receiving callbacks.
		this.SetupDelegates();
	}
	private void SetupDelegates()
	{
		// Listen to all impression-related events
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		// Listen to all impression-related events

		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

	}

	void OnDisable()
	{
		// Remove event handlers
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		// Remove event handlers

		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
	}

	#region Interstitial Delegate methods

	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		print(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
	}

	void didDismissInterstitial(CBLocation location) {
		
		print("didDismissInterstitial: " + location);
	}

	void didCloseInterstitial(CBLocation location) {
		print("didCloseInterstitial: " + location);
		// Re-caches at HomeScreen so the next showCB, showI or showIV finds an interstitial ready.
		this.Request_ChartBoostInt ();
	}

	void didClickInterstitial(CBLocation location) {
		print("didClickInterstitial: " + location);
	}

	void didCacheInterstitial(CBLocation location) {
		print("didCacheInterstitial: " + location);
	}

	void didDisplayInterstitial(CBLocation location) {
		print("didDisplayInterstitial: " + location);
	}

	#endregion

	#region Video Delegate methods

	void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}

	void didDismissRewardedVideo(CBLocation location) {
		Debug.Log("didDismissRewardedVideo: " + location);
	}

	void didCloseRewardedVideo(CBLocation location) {
		Debug.Log("didCloseRewardedVideo: " + location);
		// Caches the next rewarded video at the same HomeScreen location.
		this.Request_ChartBoostVideo ();

	}

	void didClickRewardedVideo(CBLocation location) {
		Debug.Log("didClickRewardedVideo: " + location);
	}

	void didCacheRewardedVideo(CBLocation location) {
		Debug.Log("didCacheRewardedVideo: " + location);
	}

	bool shouldDisplayRewardedVideo(CBLocation location) {
		Debug.Log("shouldDisplayRewardedVideo: " + location);

		// Returns true for every location, with no conditions checked.
		return true;
	}

	void didCompleteRewardedVideo(CBLocation location, int reward) {
		Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
	}

	void didDisplayRewardedVideo(CBLocation location) {
		Debug.Log("didDisplayRewardedVideo: " + location);
	}

	#endregion
//--------------------------------------- ALl CHARTS BOOST CODE


	public void Request_GoogleADS(){
		
		// Reloads both Google interstitials unconditionally, with no connectivity probe, unlike
		// Request_GoogleADS_Chek_Conn.
		this.interstitial.Destroy ();
		this.RequestInterstitial ();

		this.interstitialVideo.Destroy ();
		this.RequestInterstitialVideo ();
	}


	public void Request_ChartBoostInt(){
		Chartboost.cacheInterstitial(CBLocation.HomeScreen); // Load interstitial
	}


	public void Request_ChartBoostVideo(){
		Chartboost.cacheRewardedVideo(CBLocation.HomeScreen); //Load Reward Video
	}
	//-----------------------------------------------------All Internet Check

	public void Request_GoogleADS_Chek_Conn(){
		// Started by name, so this string must match the coroutine method exactly; renaming the
		// method without this string fails only at run time.
		StartCoroutine("checkInternetConnectionGoogle");
	}
	IEnumerator checkInternetConnectionGoogle(){
		// Connectivity is judged by fetching a web page; the yield waits until the download
		// finishes or fails, and a null error counts as online.
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error == null ){
			// Only the plain interstitial is rebuilt here; the old object is destroyed before the
			// field is replaced.
			interstitial.Destroy();
			RequestInterstitial();
		}else{
			Debug.Log ("NO Internet Connection...");
		}
	}




	public void Request_ChartBoostInt_Chek_Conn(){
		StartCoroutine("checkInternetConnectionChart");
	}
	IEnumerator checkInternetConnectionChart(){
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error == null ){
			// On success only the interstitial is re-cached; on failure nothing retries, so the
			// next show call starts a new probe.
			Chartboost.cacheInterstitial(CBLocation.HomeScreen); 
		}else{
			Debug.Log ("NO Internet Connection...");
		}
	}


	public void Request_ChartBoostVideo_Chek_Conn(){
		StartCoroutine("checkInternetConnectionChartVideo");
	}
	/// <summary>
	/// Same probe-then-cache pattern as checkInternetConnectionChart, ending in cacheRewardedVideo
	/// instead.
	/// </summary>
	IEnumerator checkInternetConnectionChartVideo(){
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error == null ){
			Chartboost.cacheRewardedVideo(CBLocation.HomeScreen); 
		}else{
			Debug.Log ("NO Internet Connection...");
		}
	}

	#endregion

}
