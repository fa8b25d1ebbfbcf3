/*
 * Runs one driving session in one of two modes read from PlayerPrefs "GameMode": free mode (1),
 * which counts time up while a fuel bar drains, and any other value, which is timed mode, where a
 * random route's checkpoints must be reached before a countdown ends. Start picks a sky, hides the
 * result canvases, places the car and enables the objects for the chosen mode. Update drives the
 * clock text. The end states (fuel out, time up, all checkpoints reached, game over) hide the main
 * canvas, usually cut steering on the car's RCCCarControllerV2, and show their own canvas; most
 * also queue an interstitial through addDisplay. The button handlers pause, resume or leave the
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class PlayArea : MonoBehaviour {
	
	public List<Transform> path;
	
	public Transform[] levelGroup;
	public Transform[] freeGroup; 
	public Transform[] levelPoint;
	
	/// <summary>
	/// Index into levelPoint of the checkpoint currently shown; EnableDisable advances it.
	/// </summary>
	private int currentObj = 0;
	 int pointIndex;

	public UnityEngine.UI.Button booster;
	
	private GameObject car;
	private DriveMe DM;
	
	public Material[] skyBox;
	
	public Canvas mainCanvas;
	public Canvas pauseAlert;
	
	public Canvas LevelFail;
	public Canvas timesUpCanvas;
	public Canvas lowFuleCanvas;
	public Canvas timeLevelCompleteCanvas;
	
	private GameObject SO;
	private BGSound BGS;
	
	public UnityEngine.UI.RawImage FR;
	
	public int GB;

	public UnityEngine.UI.Text timeText;
	/// <summary>
	/// min and sec are derived from timeTemp every frame for the clock text.
	/// </summary>
	float min;
	float sec;
	/// <summary>
	/// Seconds elapsed in free mode, or seconds left in timed mode.
	/// </summary>
	private float timeTemp;
	
	/// <summary>
	/// True while the timed countdown may run; cleared by time-up, level complete and callGameOver
	/// so only one end screen appears.
	/// </summary>
	bool oneTimeCall;
	
	int gameMode;
	
	public UnityEngine.UI.Image fuleImage;
	public UnityEngine.UI.Image FullfuleImage;
	
	public Texture oneStar;
	public Texture twoStar;
	public Texture threeStar;
	public UnityEngine.UI.RawImage starImage;
	
	public GameObject joyStick;
	
	public Vector3[] CarPositionFree;
	public Vector3[] CarPositionTime;
	// Use this for initialization
	void Start () 
	{
		// Resets the time scale, which pauseClick sets to 0, so a reloaded scene starts unfrozen.
		Time.timeScale = 1;
		
		GameObject SO = GameObject.Find("ForSound");
		if (SO) BGS = SO.GetComponent<BGSound>();
		
		GameObject GC = GameObject.Find("Main Camera");
		
		if(GC && SO)
		{
			
			SO.transform.position = GC.transform.position;
			
			SO.transform.parent = GC.transform;
			
		}
		oneTimeCall = true;
		changeSkyBox();
		
		StartCoroutine ("findGameObject");
		pauseAlert.enabled = false;
		
		LevelFail.enabled = false;
		timesUpCanvas.enabled = false;
		timeLevelCompleteCanvas.enabled = false;
		
		gameMode = PlayerPrefs.GetInt("GameMode");
		
		GB  =1;
		
		// GB was just set to 1, so this call moves the pivot to y -0.28 and leaves GB at 2.
		changeReveseForword();
		
		if(gameMode==1)
		{
			activeFreeModeObject(); 
			
			GameObject goCar = GameObject.FindGameObjectWithTag("Player");
				
			if(goCar)
			{
				// The integer Random.Range excludes its upper bound, so Splace is 1 or 2 and
				// CarPositionFree needs at least three entries.
				int Splace  = Random.Range(1,3);
				
				if(Splace==3)
				{
				Splace =2;	
				}
				
				goCar.transform.position = CarPositionFree[Splace];
			}
					
		}
		else
		{
			activeLevelObject();
		}
		
		GameObject AD = GameObject.Find("ForAdd");
		
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			
			if(GS)
			{
				
				GS.HideBannerAds();
			}
		}
	}
	
	IEnumerator addComponenet()
	{
		// Adds an AudioListener to the main camera two seconds after the coroutine starts.
		yield return new WaitForSeconds(2f);
		
		Camera.main.gameObject.AddComponent(typeof(AudioListener));
		
	}
	
	
	public void activeFreeModeObject()
	{
		for(int j = 0;j<freeGroup.Length;j++ )
		{
			freeGroup[j].gameObject.SetActive(true);
		}
		
		timeTemp = 0;
		
		StartCoroutine("DecreseFule");
	}
	
	
	IEnumerator DecreseFule()
	{
		
		yield return new WaitForSeconds(0f);
		
		while(true)
		{
			yield return new WaitForSeconds(1f);
			// Drains 0.0033 per second, so a full bar (1.0) runs out after about 303 seconds;
			// pausing with timeScale 0 also pauses this wait.
			fuleImage.fillAmount -= 0.0033f;	
			
			if(fuleImage.fillAmount <=0)
			{
				mainCanvas.enabled = false;
				lowFuleCanvas.enabled = true;
				StartCoroutine ("addDisplay");
				
				StopCoroutine("DecreseFule");
						
			}
		}		
	}
	
	
	public void activeLevelObject()
	{
		FullfuleImage.enabled = false;
		fuleImage.enabled = false;
		
		// Yields 0 to 4, giving route times of 250, 240, 300, 350 or 380 seconds below.
		int  route = Random.Range(0,5);
		
		if(route == 5)
		{
			route =4;
		}
		
		GameObject goCar = GameObject.FindGameObjectWithTag("Player");
				
		if(goCar)
		{
			goCar.transform.position = CarPositionTime[0];
		}
		
		
		if(route == 0)
		{
			timeTemp = 250;	
		}
		else if(route ==1)
		{
			timeTemp = 240;	
		}
		else if(route == 2)
		{
			timeTemp = 300;	
		}
		else if (route == 3)
		{
			timeTemp = 350;	
		}
		else if(route ==4)
		{
			timeTemp = 380;	
		}

		
		levelGroup[route].gameObject.SetActive(true);
		// The group is activated first so its checkpoints are found; the search matches objects by
		// name, "CheckPoint", in hierarchy order.
		Transform[] pathTransforms = levelGroup[route].GetComponentsInChildren<Transform>();
        path = new List<Transform>();
        foreach (Transform pathObject in pathTransforms)
		{
			if(pathObject.name=="CheckPoint")
			{
				path.Add(pathObject);
			}
            
        }
		
		levelPoint = new Transform[path.Count];
        for(int i = 0; i<(pathTransforms.Length); i++)
		{
          if(pathTransforms[i].name=="CheckPoint")
		  {
			  // pointIndex is a field starting at 0, so levelPoint is filled in the same order as
			  // path.
			  levelPoint[pointIndex]=pathTransforms[i];
			  pointIndex++;
		  }
        }
		
		foreach(Transform point in levelPoint)
		{
			point.gameObject.SetActive(false);
		}
		
		// Every checkpoint is hidden and only the first is shown, so at least one "CheckPoint"
		// child must exist or this index fails.
		levelPoint[0].gameObject.SetActive(true);
	}
	
	
	/// <summary>
	/// Called as each checkpoint is reached. It hides the current one and shows the next; after the
	/// last it stops the countdown, shows the level-complete screen with stars for the time left,
	/// stops steering and queues an ad. levelPoint is only built in timed mode.
	/// </summary>
	public void EnableDisable()
	{
		levelPoint[currentObj].gameObject.SetActive(false);
		
		currentObj = currentObj +1;
		
		if(currentObj<levelPoint.Length)
		{
			levelPoint[currentObj].gameObject.SetActive(true);	
		}
		else
		{	
			
			mainCanvas.enabled = false;
			timeLevelCompleteCanvas.enabled = true;
			// The countdown stops, so no time-up screen follows the level-complete one.
			oneTimeCall = false;
			
			
			// Branches are tested in order, so exactly 5 seconds left gives one star, 8 gives two,
			// 12 falls through to the final two-star case, and 15 or more gives three.
			if(timeTemp  <=5)
			{
				
				starImage.texture = oneStar;
				
			}
			else if(timeTemp >= 5 && timeTemp <= 10)
			{
				
				starImage.texture = twoStar;
			
			}
			else if(timeTemp >=15)
			{
				
				starImage.texture = threeStar;
			}
			else
			{
				starImage.texture = twoStar;
			}
			
			GameObject goCar = GameObject.FindGameObjectWithTag("Player");
				
			if(goCar)
			{
				RCCCarControllerV2 goRCC = goCar.GetComponent<RCCCarControllerV2>();
				
				if(goRCC)
				{
				goRCC.isSteerControl = false;
				}
					
			}
			
			StartCoroutine ("addDisplay");
		}
	}
	
	
	public void changeReveseForword()
	{
		// Toggles GB between 1 and 2, moving the FR image's pivot between y -0.28 and y 1.3 each
		// call.
		if(GB==1)
		{
			FR.rectTransform.pivot = new Vector2(0.18f,-0.28f);
			
			GB = 2;
		}
		
		else
		
		{
			FR.rectTransform.pivot = new Vector2(0.18f,1.3f);
			
			GB = 1;
		}
		
	}
	IEnumerator addDisplay()
	{
		// Waits 1.5 seconds in scaled time before showing the interstitial through showI, if the
		// "ForAdd" object exists.
		yield return new WaitForSeconds(1.5f);
		GameObject AD =GameObject.Find("ForAdd");
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			if(GS)
			{
				GS.showI();
			}
		}
		
	}
	
	IEnumerator callGameOver()
	{
		
		mainCanvas.enabled = false;
		// The countdown and the fuel stop, so no time-up or out-of-fuel screen follows this one.
		oneTimeCall = false;
		// Stops the fuel drain by the name it was started with in activeFreeModeObject.
		StopCoroutine("DecreseFule");
		
		GameObject goCar = GameObject.FindGameObjectWithTag("Player");
		
		if(goCar)
		{
			
			RCCCarControllerV2 goRCC = goCar.GetComponent<RCCCarControllerV2>();
			
			if(goRCC)
			{
			 goRCC.isSteerControl = false;
			}
		}
		
		if(BGS)
		{
		 BGS.EngineStopEfect();
		 BGS.BoosterStop();
		 BGS.SkidmarkStop();
		}
		
		// LevelFail appears two seconds after steering and sounds stop.
		yield return new WaitForSeconds(2);
		
		LevelFail.enabled = true;
		
		
	}
	
	IEnumerator findGameObject()
	{
		// The car is looked up half a second after Start; until then DM is null and FlyingClick
		// and BoosterClick do nothing.
		yield return new WaitForSeconds(0.5f);
		
		car= GameObject.FindWithTag("Player");
		
		
		if(car)
		{
			DM =  car.GetComponent<DriveMe>();
		}
		
	}
	
	
	public void FlyingClick()
	{
		if (DM)
		{
			DM.PlaneTakeClick();
		}
	}
	public void BoosterClick()
	{
		if (DM)
		{
			DM.BusterStart();
		}
		
	}
	public void changeSkyBox()
	{
		// Yields 0 to 5, so skyBox needs at least six materials; each case turns fog on and pairs
		// a fog colour with its sky.
		int SkyBox = Random.Range(0,6);
		
		if(SkyBox==0)
		{
			RenderSettings.fog = true;  	
			RenderSettings.fogColor = new Color(0.20784f,0.16078f,0.145098f,1f);
			RenderSettings.skybox = skyBox[0];
		}
		
		else if(SkyBox == 1)
		{
			RenderSettings.fog = true;  
			RenderSettings.fogColor = new Color(0.23921f,0.43921f,0.57254f,1f);
			RenderSettings.skybox = skyBox[1];
		}
		
		else if(SkyBox == 2)
		{
			RenderSettings.fog = true;  
			RenderSettings.fogColor = new Color(0.6196f,0.72156f,0.8f,1f);
			RenderSettings.skybox = skyBox[2];
		}
		else if(SkyBox == 3)
		{
			RenderSettings.fog = true;  
			RenderSettings.fogColor = new Color(66.0f/255.0f,76.0f/255.0f,88.0f/255.0f,255.0f/255.0f);
			RenderSettings.skybox = skyBox[3];
		}
		
		else if(SkyBox == 4)
		{
			RenderSettings.fog = true;  
			RenderSettings.fogColor = new Color(126.0f/255.0f,118.0f/255.0f,116.0f/255.0f,255.0f/255.0f);
			RenderSettings.skybox = skyBox[4];
		}
		
		else if(SkyBox==5 ||SkyBox==6)
		{
			RenderSettings.fog = true;  
			RenderSettings.fogColor = new Color(7.0f/255.0f,2.0f/255.0f,2.0f/255.0f,255.0f/255.0f);
			RenderSettings.skybox = skyBox[5];
		}
	}
	
	public void pauseClick()
	{
		GameObject AD = GameObject.Find("ForAdd");
		
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			
			GS.showCB();
		}
		
		if(BGS)
		{
			BGS.EngineStopEfect();
			BGS.BoosterStop();
			BGS.SkidmarkStop();
		}
		
		BTSound();
		
		mainCanvas.enabled = false;
		
		GameObject goCar = GameObject.FindGameObjectWithTag("Player");
		
		if(goCar)
		{
			RCCCarControllerV2 goRCC = goCar.GetComponent<RCCCarControllerV2>();
			
			if(goRCC)
			{
				goRCC.isSteerControl = false;
			}
			
		}
		
		pauseAlert.enabled = true;
		
		// A time scale of 0 stops the clock in Update and suspends the WaitForSeconds coroutines
		// until resumeClick sets it back to 1.
		Time.timeScale = 0;
	}
	
	public void restartClick()
	{
		
		if(BGS)
		{
			BTSound();
			BGS.EngineStopEfect();
			// Zeroes the pitch and volume of the four engine sources before the scene changes.
			BGS.LowAcc.pitch =0;
			BGS.LowDicc.pitch =0;
			BGS.HighAcc.pitch =0;
			BGS.HighDicc.pitch =0;
			
			BGS.LowAcc.volume =0;
			BGS.LowDicc.volume =0;
			BGS.HighAcc.volume =0;
			BGS.HighDicc.volume =0;
			
			BGS.BoosterStop();
			BGS.SkidmarkStop();	
		}
		BTSound();
		GameObject SO = GameObject.Find("ForSound");
		
		if(SO)
		{
			
			// Detaches the sound object from the camera it was parented to in Start before leaving
			// this scene.
			SO.transform.parent =null;
			
		}
		
		Application.LoadLevel("Loading");
	}
	
	public void resumeClick()
	{
		
		Time.timeScale=1;
		
		if(BGS)
		{
			BGS.EngineStartEfect();
		}
		
		BTSound();
		GameObject goCar = GameObject.FindGameObjectWithTag("Player");
				
		if(goCar)
		{
			RCCCarControllerV2 goRCC =  goCar.GetComponent<RCCCarControllerV2>();
			DriveMe DM1 =	goCar.GetComponent<DriveMe>();
			// Steering is given back only when DriveMe reports the car is not in fly mode.
			if(goRCC && DM1.IsFlyCar ==false)
			{
				goRCC.isSteerControl = true;
			}
			
		}
		
		mainCanvas.enabled = true;
		pauseAlert.enabled = false;
		
	}
	public void homeClick()
	{
		BTSound();
		
		GameObject AD =GameObject.Find("ForAdd");
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			GS.showI();
		}
		if(BGS)
		{
			
			BGS.BoosterStop();
			
		}
		Application.LoadLevel("Splash");
	}
	
	public void moreClick()
	{
		BTSound();
		
		GameObject AD = GameObject.Find("ForAdd");
		
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			
			GS.moreGame();
		}
		
	}
	
	public void rateClick()
	{
		BTSound();
		
		GameObject AD = GameObject.Find("ForAdd");
		
		if(AD)
		{
			GoogleMobileAdsDemoScript GS = AD.GetComponent<GoogleMobileAdsDemoScript>();
			
			GS.rateUs();
		}
	}
	
	
	public void BTSound()
	{
		
		GameObject SO = GameObject.Find("ForSound");
		
		
		if(SO)
		{
			BGSound BSS = SO.GetComponent<BGSound>();
			
			if(BSS)
			{
				BSS.BTEffect();
			}
		}
	}
	
	
	
	void Update()
	{
		
		if(gameMode ==1)
		{
			// Free mode counts up with no limit; for example 125.7 seconds gives min 2, sec 5 and
			// the text "02 : 05".
			timeTemp = timeTemp +Time.deltaTime;
			min = Mathf.Floor(timeTemp/60);
			sec = Mathf.Floor(timeTemp %60);
			timeText.text = string.Format("{0:00} : {1:00}",min,sec);
		}
		else
		{
			if(oneTimeCall)
			{
				timeTemp = timeTemp -Time.deltaTime;
				
				min = Mathf.Floor(timeTemp/60);
				sec = Mathf.Floor(timeTemp %60);
				
				timeText.text = string.Format("{0:00} : {1:00}",min,sec);
				
				// The flag is cleared before calling timeUpAlert so the time-up screen is shown
				// only once.
				if(timeTemp <=0)
				{
					oneTimeCall = false;
					timeUpAlert();
				}
			}
		}
	}
	
	
	private void timeUpAlert()
	{
		// Cuts steering, queues an interstitial and swaps the main canvas for the time-up canvas.
		GameObject goCar = GameObject.FindGameObjectWithTag("Player");
		
		if(goCar)
		{
			
			RCCCarControllerV2 goRCC = goCar.GetComponent<RCCCarControllerV2>();
			
			if(goRCC)
			{
			 goRCC.isSteerControl = false;
			}
		}
		StartCoroutine ("addDisplay");
		mainCanvas.enabled = false;
		
		
		timesUpCanvas.enabled = true;
	}
}
