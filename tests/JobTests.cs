/*
 * Plays the game's jobs end to end through Host's text commands and checks what each one leaves
 * behind: active objects, saved PlayerPrefs values, canvas and audio states, and lines that the ad
 * and store code print. The constructor captures the console and starts a fresh game. Play carries
 * a test from Garage into a mode, and Get, Car and Play() then find objects in Engine.objects.
 * Tests that need a second game call Host.Start part-way through, and RuleTests reuses these
 * helpers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as its players do: the example host loads Splash, and the commands stand
/// for the player's touches and the car's contacts. One test a job.
/// </summary>
public class JobTests
{
	/// <summary>
	/// xUnit makes a new JobTests for each test, so Output holds only that test's lines.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		Console.SetOut(output);
		// No server is expected on this loopback port, so the connection check fails; RuleTests
		// expects "NO Internet Connection..." from it, then repoints the variable at a listening
		// port.
		Environment.SetEnvironmentVariable("WWW_URL", "http://127.0.0.1:9/");
		Host.Start();
	}

	internal static void Do(params string[] commands)
	{
		foreach (string command in commands) Host.Do(command);
	}

	internal string Output => output.ToString();

	/// <summary>Garage, then a mode, with the vehicle that many right presses away.</summary>
	internal static void Play(string modeClick, int rightPresses = 0)
	{
		// The 0.1 s wait lets Garage set up before any click, and the final 1 s covers Loading,
		// which gives way to Main within 0.1 s. One right press picks the second vehicle, which
		// spawns as p_2.
		Do("load Garage", "wait 0.1");
		for (int i = 0; i < rightPresses; i++) Do("click getRightHit");
		Do("click " + modeClick, "wait 1");
	}

	/// <summary>
	/// Ordering by !activeInHierarchy puts active objects first and keeps list order within each
	/// group. Among objects that share a name, the first active one wins, or else the first
	/// inactive one; First throws if no object has the name.
	/// </summary>
	internal static GameObject Get(string name) => Engine.objects.OrderBy(g => !g.activeInHierarchy).First(g => g.name == name);
	internal static T Get<T>(string name) => Get(name).GetComponent<T>();
	internal static GameObject Car => GameObject.FindWithTag("Player");
	/// <summary>
	/// Unlike the Play helper above, this returns the PlayArea on Main Camera; each restart yields
	/// a new one.
	/// </summary>
	internal static PlayArea Play() => Get<PlayArea>("Main Camera");

	/// <summary>The seconds of the timed route that is shown.</summary>
	static int Budget(PlayArea play) => new[] { 250, 240, 300, 350, 380 }[Array.IndexOf(play.levelGroup, Assert.Single(play.levelGroup, r => r.gameObject.activeSelf))];

	[Fact]
	public void ManagersSurviveEveryLoadAndACopyDestroysItself()
	{
		GameObject sound = Get("ForSound"), ads = Get("ForAdd");
		Play("timeModeClick");
		Assert.Same(Get("Main Camera").transform, sound.transform.parent);
		Do("click homeClick", "wait 0.5");
		Assert.Null(GameObject.Find("Main Camera"));
		// Single shows that one ForSound and one ForAdd remain after going home, and Same shows
		// that each is the original object, not a new copy.
		Assert.Same(sound, Assert.Single(Engine.objects, g => g.name == "ForSound"));
		Assert.Same(ads, Assert.Single(Engine.objects, g => g.name == "ForAdd"));
		// A destroyed engine object converts to false, so this checks that both managers still
		// exist.
		Assert.True(sound && ads);
	}

	[Fact]
	public void GarageShowsOneVehicleAndWraps()
	{
		string[] shown() => new[] { "Car 1", "Car 2", "Car 3" }.Where(n => Get(n).activeSelf).ToArray();
		Do("load Garage", "wait 0.1");
		Assert.Equal(50000, PlayerPrefs.GetInt("MainCoin"));
		Assert.Equal(new[] { "Car 1" }, shown());
		// Left from the first vehicle wraps round to the third, saved as selectedCar 2 because
		// indices start at 0.
		Do("click getLeftHit");
		Assert.Equal(new[] { "Car 3" }, shown());
		Assert.Equal(2, PlayerPrefs.GetInt("selectedCar"));
		Assert.True(Get<AudioSource>("ButtonSound").isPlaying);
		Do("click getRightHit");
		Assert.Equal(new[] { "Car 1" }, shown());
		Assert.Equal(0, PlayerPrefs.GetInt("selectedCar"));
	}

	[Fact]
	public void CoinsBuyVehiclesOneAndTwoOnly()
	{
		Do("load Garage", "wait 0.1", "click CoinClick");
		Assert.Equal(50000, PlayerPrefs.GetInt("MainCoin"));
		Do("click getRightHit", "click CoinClick");
		Assert.Equal(40000, PlayerPrefs.GetInt("MainCoin"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRUCK_2_STATUS"));
		// Two clicks on the third vehicle take 30000 in all (40000 down to 10000), and one more
		// click is expected to charge nothing.
		Do("click getRightHit", "click CoinClick", "click CoinClick");
		Assert.Equal(10000, PlayerPrefs.GetInt("MainCoin"));
		Assert.Equal(1, PlayerPrefs.GetInt("TRUCK_3_STATUS"));
		Do("click CoinClick");
		Assert.Equal(10000, PlayerPrefs.GetInt("MainCoin"));
	}

	[Fact]
	public void PlayThenModeLoadsLoadingThenMain()
	{
		Do("load Garage", "wait 0.1", "click getPlayHit");
		Assert.All(new[] { "PlayButton", "BackButton", "LeftButton", "RightButton" }, b => Assert.False(Get<RawImage>(b).enabled));
		Assert.False(Get("Car 1").activeSelf);
		Assert.True(Get<Animation>("ModePanel").isPlaying);
		Do("click timeModeClick");
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
		Assert.NotNull(GameObject.Find("Loading"));
		Do("wait 0.1");
		Assert.NotNull(GameObject.Find("Main Camera"));
	}

	[Fact]
	public void BackShowsAnAdAndLoadsSplash()
	{
		Do("load Garage", "wait 0.1", "click backClick", "wait 0.5");
		Assert.Null(GameObject.Find("choosecar"));
		Assert.Contains("didDisplayInterstitial: Home Screen", Output);
		Assert.Contains("HandleInterstitialOpened event received", Output);
	}

	[Fact]
	public void FreeRideStartsWithTheChosenCar()
	{
		Play("freeModeClick", 1);
		PlayArea play = Play();
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
		Assert.Equal("p_2", Car.name);
		Assert.Same(Car.transform, Get<FolowCam>("Main Camera").car);
		Assert.True(RenderSettings.fog);
		Assert.Contains(RenderSettings.skybox, play.skyBox);
		Assert.All(new[] { play.pauseAlert, play.LevelFail, play.timesUpCanvas, play.timeLevelCompleteCanvas, play.lowFuleCanvas }, c => Assert.False(c.enabled));
		// Either entry 1 or entry 2 of CarPositionFree may be used, so both are accepted.
		Assert.Contains(Car.transform.position, new[] { play.CarPositionFree[1], play.CarPositionFree[2] });
		Assert.True(Get("FreeObjects").activeSelf);
		Assert.Contains("AdMob banner hidden", Output);
		Assert.Same(play.transform, Get("ForSound").transform.parent);
		// The free-ride clock counts up, and the gauge loses 0.0033 a second: after 65 s it shows
		// 1 - 65 × 0.0033 = 0.7855, checked to 3 places.
		Do("wait 65");
		Assert.Equal("01 : 05", play.timeText.text);
		Assert.Equal(1 - 65 * 0.0033f, play.fuleImage.fillAmount, 3);
	}

	[Fact]
	public void TimedRideRunsOutOfTime()
	{
		Play("timeModeClick");
		PlayArea play = Play();
		// Budget also fails unless exactly one route is active; route 0, for example, gives 250.
		int budget = Budget(play);
		Assert.Equal(play.CarPositionTime[0], Car.transform.position);
		Assert.Equal(new[] { true, false, false }, play.levelPoint.Select(p => p.gameObject.activeSelf));
		Assert.False(play.fuleImage.enabled || play.FullfuleImage.enabled);
		// The clock counts down, and Play's 1 s wait has already used a second: a 250 s budget
		// reads 249 s, shown as "04 : 09".
		Assert.Equal(TimeSpan.FromSeconds(budget - 1).ToString(@"mm\ \:\ ss"), play.timeText.text);
		// Time runs out within the next second: steering is still on after budget - 1.5 more
		// seconds and is off one second later.
		Do("wait " + (budget - 1.5f));
		Assert.True(Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Do("wait 1");
		Assert.False(Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Assert.False(play.mainCanvas.enabled);
		Assert.True(play.timesUpCanvas.enabled);
		Do("wait 2");
		Assert.Contains("HandleInterstitialOpened event received", Output);
	}

	[Fact]
	public void CheckpointsLeadToLevelComplete()
	{
		Play("timeModeClick");
		PlayArea play = Play();
		Do("enter CheckPoint");
		Assert.Equal(new[] { false, true, false }, play.levelPoint.Select(p => p.gameObject.activeSelf));
		Do("enter CheckPoint", "enter CheckPoint");
		Assert.True(play.timeLevelCompleteCanvas.enabled);
		Assert.False(play.mainCanvas.enabled);
		Assert.Same(play.threeStar, play.starImage.texture);
		Assert.False(Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Assert.DoesNotContain("HandleInterstitialOpened", Output);
		Do("wait 2");
		Assert.Contains("HandleInterstitialOpened event received", Output);
		// 380 is the longest budget, so a countdown that kept running after completion would have
		// shown times-up by now.
		Do("wait 380");
		Assert.False(play.timesUpCanvas.enabled);

		// Finished with 3 s left: one star.
		Host.Start();
		Play("timeModeClick");
		play = Play();
		// The budget is read from the new PlayArea, because the route shown belongs to this second
		// game.
		Do("wait " + (Budget(play) - 4), "enter CheckPoint", "enter CheckPoint", "enter CheckPoint");
		Assert.Same(play.oneStar, play.starImage.texture);
	}

	[Fact]
	public void PauseResumeRestartHome()
	{
		Play("freeModeClick");
		PlayArea play = Play();
		// The booster is started first so that pausing can be seen to stop its sound along with
		// the engine sounds.
		Do("click BoosterClick", "click pauseClick", "wait 1");
		string time = play.timeText.text;
		Do("wait 2");
		Assert.Equal(time, play.timeText.text);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("didDisplayInterstitial: Home Screen", Output);
		Assert.All(new[] { "LowAcc", "LowDicc", "HighAcc", "HighDicc", "BoosterSound" }, s => Assert.False(Get<AudioSource>(s).isPlaying));
		Assert.False(Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Assert.False(play.mainCanvas.enabled);
		Assert.True(play.pauseAlert.enabled);

		Do("click resumeClick", "wait 1");
		Assert.NotEqual(time, play.timeText.text);
		Assert.True(play.mainCanvas.enabled && !play.pauseAlert.enabled);
		Assert.True(Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Assert.True(Get<AudioSource>("LowAcc").isPlaying);

		Do("click restartClick");
		Assert.Null(Get("ForSound").transform.parent);
		Assert.Equal(0, Get<AudioSource>("HighDicc").volume);
		Assert.NotNull(GameObject.Find("Loading"));
		Do("wait 0.1");
		Assert.NotSame(play, Play());

		// Split gives one more piece than there are matches, so a rise of two means two new
		// displays: one from pausing and one from going home.
		int ads = Output.Split("didDisplayInterstitial").Length;
		Do("click pauseClick", "click homeClick", "wait 0.5");
		Assert.Null(GameObject.Find("Main Camera"));
		Assert.Equal(ads + 2, Output.Split("didDisplayInterstitial").Length);
	}

	[Fact]
	public void MoreAndRateOpenTheStore()
	{
		Play("freeModeClick");
		Do("click moreClick", "click rateClick");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", Output);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", Output);
	}

	[Fact]
	public void GearTogglesThePivot()
	{
		Play("freeModeClick");
		RawImage gear = Play().FR;
		Assert.Equal(-0.28f, gear.rectTransform.pivot.y);
		Do("click changeReveseForword");
		Assert.Equal(1.3f, gear.rectTransform.pivot.y);
		Do("click changeReveseForword");
		Assert.Equal(-0.28f, gear.rectTransform.pivot.y);
		Assert.Equal(0.18f, gear.rectTransform.pivot.x);
	}

	[Fact]
	public void WingsOpenAndFold()
	{
		Play("freeModeClick");
		DriveMe drive = Car.GetComponent<DriveMe>();
		// Opening the wings turns the plane button green, saves plane as 1, plays "Take 001"
		// forward and starts every booster; folding undoes each of these and plays the clip at -1.
		Do("click FlyingClick");
		Assert.Same(drive.planegreen, drive.planeimg.texture);
		Assert.Equal(1, PlayerPrefs.GetInt("plane"));
		Assert.Equal(1, Car.GetComponent<Animation>()["Take 001"].speed);
		Assert.All(drive.booster, b => Assert.True(b.isPlaying));

		Do("click FlyingClick");
		Assert.Same(drive.planered, drive.planeimg.texture);
		Assert.Equal(0, PlayerPrefs.GetInt("plane"));
		Assert.Equal(-1, Car.GetComponent<Animation>()["Take 001"].speed);
		Assert.All(drive.booster, b => Assert.False(b.isPlaying));
		Assert.True(Car.GetComponent<Rigidbody>().useGravity);
		Assert.True(Car.GetComponent<RCCCarControllerV2>().isDrive && Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		Assert.False(drive.joystick.activeSelf);
	}

	[Fact]
	public void TakeOffAt45WithWingsOut()
	{
		Play("freeModeClick");
		Rigidbody body = Car.GetComponent<Rigidbody>();
		// 45 is enough with the wings out (RuleTests shows 44 is not); flight turns gravity off,
		// shows the joystick and takes both driving and steering from the controller.
		Do("click FlyingClick", "speed 45", "wait 0.1");
		Assert.True(Car.GetComponent<DriveMe>().IsFlyCar);
		Assert.False(body.useGravity);
		Assert.True(Get("Joystick").activeSelf);
		Assert.False(Car.GetComponent<RCCCarControllerV2>().isDrive || Car.GetComponent<RCCCarControllerV2>().isSteerControl);
		// The take-off push is expected to die out within about 3 s, leaving the car hanging
		// still, with neither gravity nor kinematics.
		Assert.NotEqual(0, body.velocity.magnitude);
		Do("wait 3.1");
		Assert.Equal(0, body.velocity.magnitude);
		Assert.False(body.isKinematic || body.useGravity);
	}

	[Fact]
	public void StickSteersOnTheGroundAndFliesInTheAir()
	{
		Play("freeModeClick");
		Transform car = Car.transform;
		Do("stick 0.5 0", "wait 0.1");
		Assert.Equal(10, Car.GetComponent<DriveMe>().currentsteer);

		Do("stick 0 0", "click FlyingClick", "speed 50", "wait 3.5");
		float z = car.position.z;
		Do("wait 1");
		Assert.InRange(car.position.z - z, 20, 36);
		// Full right stick both turns (y) and banks (z). Released for 15 s, the bank settles
		// within 1 degree of level, which eulerAngles, kept in 0..360, shows as near 0 or near
		// 359.
		Do("stick 1 0", "wait 0.5");
		Assert.NotEqual(0, car.eulerAngles.y);
		Assert.NotEqual(0, car.eulerAngles.z);
		Do("stick 0 0", "wait 15");
		Assert.True(car.eulerAngles.z < 1 || car.eulerAngles.z > 359);
		Do("stick 0 3", "wait 3");
		Assert.Equal(40, car.position.y);
	}

	[Fact]
	public void BoosterLastsTenSeconds()
	{
		Play("freeModeClick");
		Button button = Play().booster;
		Do("click BoosterClick");
		Assert.False(button.interactable);
		Assert.True(Get<AudioSource>("BoosterSound").isPlaying);
		Do("wait 9.9");
		Assert.False(button.interactable);
		Do("wait 0.2");
		Assert.True(button.interactable);
		Assert.False(Get<AudioSource>("BoosterSound").isPlaying);
	}

	[Fact]
	public void CityRoadOrCityTriggerBringsTheCarDown()
	{
		foreach (string contact in new[] { "hit CITY", "hit Road", "enter CITY" })
		{
			Host.Start();
			Play("freeModeClick");
			DriveMe drive = Car.GetComponent<DriveMe>();
			// Waiting 3.5 s gets past the early seconds of flight in which, as RuleTests shows, a
			// CITY hit does not bring the car down.
			Do("click FlyingClick", "speed 50", "wait 3.5", contact);
			Assert.False(drive.IsFlyCar, contact);
			Assert.True(drive.GetComponent<Rigidbody>().useGravity, contact);
			Assert.Equal(-1, drive.GetComponent<Animation>()["Take 001"].speed);
			Assert.True(drive.GetComponent<RCCCarControllerV2>().isDrive, contact);
			Assert.False(drive.joystick.activeSelf, contact);
		}
	}

	[Fact]
	public void FiveHardCityCrashesEndTheGame()
	{
		Play("freeModeClick");
		GameObject car = Car;
		DriveMe drive = car.GetComponent<DriveMe>();
		// At speed 40 every CITY hit counts: the third brings a collision effect and a tire pop,
		// the fourth brings smoke, and the fifth ends the car with two blasts.
		Do("speed 40", "hit CITY", "hit CITY", "hit CITY");
		Assert.NotNull(GameObject.Find("Collide 1(Clone)"));
		Assert.NotNull(GameObject.Find("TirePop(Clone)"));
		Assert.False(drive.Smoke[0].isPlaying);
		Do("hit CITY");
		Assert.True(drive.Smoke[0].isPlaying);
		Do("hit CITY");
		Assert.False(car.activeSelf);
		Assert.False(MapSet.IsAccess);
		Assert.NotNull(GameObject.Find("p_1Blast(Clone)"));
		Assert.NotNull(GameObject.Find("Bomb_Blast(Clone)"));
		Do("wait 1.9");
		Assert.False(Play().LevelFail.enabled);
		Do("wait 0.2");
		Assert.True(Play().LevelFail.enabled);
		Assert.Contains("HandleInterstitialOpened event received", Output);
		// At 0.0033 a second a full tank lasts about 303 s, so after 310 s low fuel would be
		// showing if the gauge were still draining.
		Do("wait 310");
		Assert.False(Play().lowFuleCanvas.enabled);
		PlayArea before = Play();
		Do("click RestartClick", "wait 0.1");
		Assert.NotSame(before, Play());

		// A timed ride's countdown stops too.
		Host.Start();
		Play("timeModeClick");
		Do("speed 40", "hit CITY", "hit CITY", "hit CITY", "hit CITY", "hit CITY", "wait 380");
		Assert.True(Play().LevelFail.enabled);
		Assert.False(Play().timesUpCanvas.enabled);
	}

	[Fact]
	public void FansBreakOffOnceAndTheMainFanLands()
	{
		Play("freeModeClick");
		DriveMe drive = Car.GetComponent<DriveMe>();
		GameObject fan = Get("Fan");
		Quaternion spin = fan.transform.rotation;
		// Just after the wings open, a Road contact at the fan only turns it. After 3.1 s, two
		// more contacts free it with a single Rigidbody, and it is destroyed 3 s later.
		Do("click FlyingClick", "hit Road Fan");
		Assert.Null(fan.GetComponent<Rigidbody>());
		Assert.NotEqual(spin, fan.transform.rotation);
		Do("wait 3.1", "hit Road Fan", "hit Road Fan");
		Assert.Single(fan.GetComponents<Rigidbody>());
		Do("wait 3");
		Assert.False(fan);
		Do("speed 50", "wait 0.1");
		Assert.True(drive.IsFlyCar);
		Do("hit Road MainFan");
		Assert.True(drive.IsMainFan);
		Assert.False(drive.IsFlyCar);
		Assert.True(drive.GetComponent<RCCCarControllerV2>().isDrive);
	}

	[Fact]
	public void HardHitsFreeTheDoorsAndBreakTheTouchedPart()
	{
		Play("freeModeClick");
		HeadParent head = Car.GetComponent<HeadParent>();
		GameObject bumper = Get("Bumper");
		// At speed 30 a hit leaves the doors locked and the bumper fixed. Two hits at 37 free both
		// doors and give the bumper one Rigidbody, which a later slow hit at 10 does not double.
		Do("speed 30", "hit CITY Bumper");
		Assert.Equal(ConfigurableJointMotion.Locked, head.DoorLeft.GetComponent<ConfigurableJoint>().angularYMotion);
		Assert.Null(bumper.GetComponent<Rigidbody>());
		Do("speed 37", "hit CITY Bumper", "hit CITY Bumper", "speed 10", "hit CITY Bumper");
		Assert.Equal(ConfigurableJointMotion.Free, head.DoorLeft.GetComponent<ConfigurableJoint>().angularYMotion);
		Assert.Equal(ConfigurableJointMotion.Free, head.DoorRight.GetComponent<ConfigurableJoint>().angularYMotion);
		Assert.Single(bumper.GetComponents<Rigidbody>());
		Do("wait 3");
		Assert.False(bumper);
	}

	[Fact]
	public void MapPieceJumpsTowardTheCar()
	{
		Play("freeModeClick");
		Transform map = Get("Map").transform;
		Do("click FlyingClick", "speed 50");
		// Polls in 0.1 s steps, for up to 40 s, until the map first moves. It must jump a full
		// 1617 in z while the car's z is between 650 and 650 + 1.2 × 36 = 693.2, and it must not
		// move in x.
		for (int i = 0; i < 400 && map.position.z == 0; i++) Do("wait 0.1");
		Assert.Equal(1617, map.position.z);
		Assert.InRange(Car.transform.position.z, 650, 650 + 1.2f * 36);
		Assert.Equal(0, map.position.x);
	}

	[Fact]
	public void SkidMarksAndWheels()
	{
		Play("freeModeClick");
		Transform car = Car.transform;
		Mesh[] marks() => Engine.objects.Where(g => g.name == "Mark").Select(g => g.GetComponent<MeshFilter>().mesh).ToArray();
		Do("slip 1.4", "wait 0.1");
		Assert.Empty(marks());
		Do("slip -1.5");
		car.position += new Vector3(0, 0, 1);
		Do("wait 0.0333");
		Assert.True(Get<AudioSource>("SkidSound").isPlaying);
		// Every fourth mark is read as one trail: its first segment opens as a point (vertex 0
		// equals vertex 3), and the next segment starts where the first ended (vertex 2 to vertex
		// 1) and is not a point.
		Mesh[] strip = marks().Where((m, i) => i % 4 == 0).ToArray();
		Assert.Equal(strip[0].vertices[0], strip[0].vertices[3]);
		Assert.Equal(strip[0].vertices[2], strip[1].vertices[1]);
		Assert.NotEqual(strip[1].vertices[0], strip[1].vertices[3]);
		Do("slip 0", "slip 2");
		Mesh next = marks().Last();
		Assert.Equal(next.vertices[0], next.vertices[3]);
		Mesh[] laid = marks();
		Do("slip 0", "wait 3.1");
		Assert.False(Get<AudioSource>("SkidSound").isPlaying);
		Assert.Empty(marks());
		Assert.All(laid, m => Assert.False(m));

		WheelAlignment mesh = Get<WheelAlignment>("WheelMeshFL");
		Do("stick 0.5 0", "wait 0.1");
		// The front-left wheel follows the 10 degree steer; at speed 36 its rotationValue must be
		// within 10% of 10 / (2π × 0.35) × 60 × 6 ≈ 1637, that is about 1473 to 1801.
		Assert.Equal(10, mesh.transform.eulerAngles.y, 3);
		Do("speed 36", "wait 1");
		Assert.InRange(mesh.rotationValue, 10 / (2 * MathF.PI * 0.35f) * 60 * 6 * 0.9f, 10 / (2 * MathF.PI * 0.35f) * 60 * 6 * 1.1f);

		// Main played on its own, with no sound object: the marks are still laid.
		Engine.Start("Main");
		Do("wait 0.1", "slip 2", "wait 0.1");
		Assert.NotEmpty(marks());
	}

	[Fact]
	public void AdsAreRequestedShownAndRequestedAgain()
	{
		// At start the banner and two AdMob interstitials load (3 pieces means 2 matches), and
		// Chartboost caches an interstitial and a rewarded video.
		Do("wait 0.1");
		Assert.Contains("HandleAdLoaded event received.", Output);
		Assert.Equal(3, Output.Split("HandleInterstitialLoaded event received.").Length);
		Assert.Contains("didCacheInterstitial: Home Screen", Output);
		Assert.Contains("didCacheRewardedVideo: Home Screen", Output);
		// One showI brings two more AdMob loads, 4 in all, and a second Chartboost cache, so an
		// interstitial is ready again.
		Get<GoogleMobileAdsDemoScript>("ForAdd").showI();
		Do("wait 0.3");
		Assert.Equal(5, Output.Split("HandleInterstitialLoaded event received.").Length);
		Assert.Equal(2, Output.Split("didCacheInterstitial: Home Screen").Length - 1);
		Assert.True(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen));
	}

	[Fact]
	public void CameraTrailsTheCarDamped()
	{
		Play("freeModeClick");
		Transform camera = Get("Main Camera").transform, car = Car.transform;
		FolowCam follow = camera.GetComponent<FolowCam>();
		// The target is the car's position plus the follow offset turned by the car's rotation.
		// One 1/30 s frame covers 5/30 of the way, and after 3 s the camera is within 0.01 of the
		// target, its pitch within 1 degree of looking at the car.
		Vector3 target = car.position + car.rotation * follow.distance, before = camera.position;
		Do("wait 0.0333");
		Assert.True((Vector3.Lerp(before, target, 5f / 30) - camera.position).magnitude < 1e-4f);
		Do("wait 3");
		Assert.True((camera.position - target).magnitude < 0.01f);
		Assert.Equal(Quaternion.LookRotation(car.position - camera.position, car.up).eulerAngles.x, camera.eulerAngles.x, 1);
	}

	[Fact]
	public void SoundsPlayAndStopOnTheirSources()
	{
		bool playing(string source) => Get<AudioSource>(source).isPlaying;
		Play("freeModeClick");
		Do("wait 0.1");
		Assert.True(playing("LowAcc") && playing("LowDicc") && playing("HighAcc") && playing("HighDicc"));
		// Booster and skid sounds play without the button sound; pausing then plays the button
		// sound and stops the others.
		Do("click BoosterClick", "slip 2");
		Assert.True(playing("BoosterSound") && playing("SkidSound"));
		Assert.False(playing("ButtonSound"));
		Do("slip 0", "click pauseClick");
		Assert.False(playing("LowAcc") || playing("HighDicc") || playing("BoosterSound") || playing("SkidSound"));
		Assert.True(playing("ButtonSound"));
	}
}
