using UnityEngine;

/// <summary>
/// The sound manager on "ForSound". Like the ad manager it lives across scene loads, the first copy
/// winning; each call plays or stops a sound on its own source.
/// </summary>
public class BGSound : MonoBehaviour {
	// The engine's four layers, low and high revs, accelerating and decelerating.
	public AudioSource LowAcc;
	public AudioSource LowDicc;
	public AudioSource HighAcc;
	public AudioSource HighDicc;
	public AudioSource BoosterSound;
	public AudioSource SkidSound;
	public AudioSource ButtonSound;
	private static BGSound instance = null;

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public void EngineStartEfect () {
		LowAcc.Play();
		LowDicc.Play();
		HighAcc.Play();
		HighDicc.Play();
	}

	public void EngineStopEfect () {
		LowAcc.Stop();
		LowDicc.Stop();
		HighAcc.Stop();
		HighDicc.Stop();
	}

	public void BoosterPlay () {
		BoosterSound.Play();
	}

	public void BoosterStop () {
		BoosterSound.Stop();
	}

	/// <summary>
	/// cskid asks for it every frame while a wheel slips, so it starts only when not already playing.
	/// </summary>
	public void SkidmarkPlay () {
		if (!SkidSound.isPlaying) {
			SkidSound.Play();
		}
	}

	public void SkidmarkStop () {
		SkidSound.Stop();
	}

	public void BTEffect () {
		ButtonSound.Play();
	}
}
