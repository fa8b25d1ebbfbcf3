/*
 * Tests the thresholds behind the JobTests scenarios: fuel timing, the conditions for take-off,
 * the grace period after take-off, which crashes count, the map's step sizes, and the connection
 * check when no Chartboost ad is cached. The JobTests field's constructor starts each game and
 * captures the console, read back as start.Output, while the helpers come in through using static.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>The rules, thresholds and branches the jobs rest on, through the same start.</summary>
public class RuleTests
{
	readonly JobTests start = new JobTests();

	[Fact]
	public void FuelDrainsByTheSecondStopsWhilePausedAndRunsOutOnce()
	{
		Play("freeModeClick");
		PlayArea play = Play();
		// Twenty paused seconds cost no fuel. At 0.0033 a second the tank lasts about 303 s, so
		// the main canvas still shows 299 s after resuming and the tank is empty 5 s later.
		Do("click pauseClick", "wait 20");
		Assert.Equal(1, play.fuleImage.fillAmount);
		Do("click resumeClick", "wait 299");
		Assert.True(play.mainCanvas.enabled);
		Do("wait 5");
		Assert.True(play.fuleImage.fillAmount <= 0);
		Assert.False(play.mainCanvas.enabled);
		Assert.True(play.lowFuleCanvas.enabled);
		// Once empty, the gauge stops moving, and only one interstitial opens.
		float empty = play.fuleImage.fillAmount;
		Do("wait 10");
		Assert.Equal(empty, play.fuleImage.fillAmount);
		Assert.Equal(2, start.Output.Split("HandleInterstitialOpened").Length);
	}

	[Fact]
	public void TakeOffNeedsTheCarFoundWingsOutAnd45()
	{
		// The Play helper is not used here: the wings are clicked 0.3 s after the mode click,
		// before the car is ready, and that click leaves plane at 0 with no take-off.
		Do("load Garage", "wait 0.1", "click freeModeClick", "wait 0.3", "click FlyingClick", "speed 50", "wait 0.5");
		DriveMe drive = Car.GetComponent<DriveMe>();
		Assert.False(drive.IsFlyCar);
		Assert.Equal(0, PlayerPrefs.GetInt("plane"));
		// Even with the wings out, 44 is short of 45; 46 lifts the car off.
		Do("speed 44", "click FlyingClick", "wait 0.5");
		Assert.False(drive.IsFlyCar);
		Do("speed 46", "wait 0.1");
		Assert.True(drive.IsFlyCar);
	}

	[Fact]
	public void CrashLandingWaitsForTheKinematicPulseAndResumeKeepsFlightSteeringOff()
	{
		Play("freeModeClick");
		DriveMe drive = Car.GetComponent<DriveMe>();
		// A CITY hit 2.5 s into flight keeps the car up, pause and resume leave steering off, and
		// a hit 1 s later brings it down.
		Do("click FlyingClick", "speed 50", "wait 2.5", "hit CITY");
		Assert.True(drive.IsFlyCar);
		Do("click pauseClick", "click resumeClick");
		Assert.False(drive.GetComponent<RCCCarControllerV2>().isSteerControl);
		Do("wait 1", "hit CITY");
		Assert.False(drive.IsFlyCar);
	}

	[Fact]
	public void SlowOrRoadCrashesDoNotCountAndTheirEffectGoesAfterHalfASecond()
	{
		Play("freeModeClick");
		// Five hits at 29 do not count, and Road hits at 40 pop no tire and start no smoke; their
		// collision effect is gone within 0.6 s.
		Do("speed 29", "hit CITY", "hit CITY", "hit CITY", "hit CITY", "hit CITY", "speed 40", "hit Road", "hit Road");
		Assert.True(Car.activeSelf);
		Assert.False(Car.GetComponent<DriveMe>().Smoke[0].isPlaying);
		Assert.Null(GameObject.Find("TirePop(Clone)"));
		Assert.NotNull(GameObject.Find("Collide 1(Clone)"));
		Do("wait 0.6");
		Assert.Null(GameObject.Find("Collide 1(Clone)"));
	}

	[Fact]
	public void MapStepsOnEachAxisAndStopsAfterGameOver()
	{
		Play("freeModeClick");
		Transform map = Get("Map").transform, car = Car.transform;
		// At x 619 the map stays put; at x -620 and z -650 it steps -1788 in x and -1617 in z;
		// after the fifth crash it no longer follows the car.
		car.position = new Vector3(619, 0, 0);
		Do("wait 1.3");
		Assert.Equal(new Vector3(0, 0, 0), map.position);
		car.position = new Vector3(-620, 0, -650);
		Do("wait 1.3");
		Assert.Equal(new Vector3(-1788, 0, -1617), map.position);
		car.position = map.position;
		Do("speed 40", "hit CITY", "hit CITY", "hit CITY", "hit CITY", "hit CITY");
		car.position = new Vector3(2000, 0, 2000);
		Do("wait 2.5");
		Assert.Equal(new Vector3(-1788, 0, -1617), map.position);
	}

	[Fact]
	public void AnAdNotReadyProbesTheConnectionThenCachesOrLogs()
	{
		Do("wait 0.1");
		GameObject ads = Get("ForAdd");
		void useUpTheCache()
		{
			ads.SetActive(false);
			Chartboost.showInterstitial(CBLocation.HomeScreen);
			ads.SetActive(true);
			Assert.False(Chartboost.hasInterstitial(CBLocation.HomeScreen));
		}
		useUpTheCache();
		ads.GetComponent<GoogleMobileAdsDemoScript>().showCB();
		Do("wait 0.3");
		Assert.Contains("NO Internet Connection...", start.Output);
		Assert.False(Chartboost.hasInterstitial(CBLocation.HomeScreen));

		// Port 0 gets a free port. The listener answers one request with an empty 200 reply, and
		// the 5 s wait bounds the answering task if no request arrives.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Task answer = Task.Run(() =>
		{
			using TcpClient client = server.AcceptTcpClient();
			client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
		});
		Environment.SetEnvironmentVariable("WWW_URL", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
		ads.GetComponent<GoogleMobileAdsDemoScript>().showCB();
		Do("wait 0.3");
		answer.Wait(5000);
		server.Stop();
		Assert.True(Chartboost.hasInterstitial(CBLocation.HomeScreen));
	}
}
