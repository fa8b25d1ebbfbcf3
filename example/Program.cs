// The example host: it does the engine's part for the game's scripts. It builds each scene's objects
// in code, as the scene would hold them (the art is blank), loads Splash, runs frames at 30 per second
// of game time and reads the player's commands from standard input, one a line (see the README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Start registers a builder for each scene name and starts the engine on Splash. Do then turns
// each input line into one action: a reflected button call, a staged touch or trigger, a set
// joystick, speed or slip, or a printout. Most actions are followed by one Frame. Frame copies the
// car's speed and steering into its wheels before the engine's frame, which is the part the
// physics would play. The builders name and tag objects as the game's scripts look for them, and
// Make registers each object in Engine.objects.
Host.Start();
// Input ends when ReadLine returns null, so piped input stops after its last line.
for (string line; (line = Console.ReadLine()) != null;) Host.Do(line);

public static class Host
{
	/// <summary>
	/// This is the length of one frame, so "wait 2" runs Math.Round(2 / (1/30)) = 60 frames.
	/// </summary>
	const float FrameTime = 1f / 30;
	const float WheelRadius = 0.35f;

	public static void Start()
	{
		Engine.scenes["Splash"] = Splash;
		Engine.scenes["Garage"] = Garage;
		Engine.scenes["Loading"] = () => Make("Loading").AddComponent<Loading>();
		Engine.scenes["Main"] = MainScene;
		// Engine.Start clears every object, PlayerPrefs and the clocks, then loads Splash in its
		// own end-of-frame step.
		Engine.Start("Splash");
	}

	/// <summary>One command; those that stand for a touch or a contact take one frame.</summary>
	public static void Do(string line)
	{
		// Runs of spaces make no empty words, and a blank line returns before it is echoed.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + line);
		// The remaining words are rejoined with single spaces, so load, enter, show and pref
		// accept names that contain spaces.
		string rest = string.Join(' ', w.Skip(1));
		// Only an active object counts, so this finds the one car that MapSet has shown, or null
		// before then; the "when car" guards test it through Object's bool conversion.
		GameObject car = GameObject.FindWithTag("Player");
		switch (w[0])
		{
			case "load": Application.LoadLevel(rest); break;
			// An optional third word becomes the method's single argument.
			case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
			case "wait":
				// "wait 0.5" runs 15 frames, and any time under half a frame runs none; the return
				// skips the extra frame that the other commands get.
				for (int i = (int)Math.Round(Number(w[1]) / FrameTime); i > 0; i--) Frame();
				return;
			case "stick" when car: car.GetComponent<DriveMe>().JoyObject.localPosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
			// The value is in km/h and the car's forward direction is used: 36 / 3.6 gives 10 m/s.
			case "speed" when car: car.GetComponent<Rigidbody>().velocity = car.transform.rotation * Vector3.forward * (Number(w[1]) / 3.6f); break;
			case "hit" when car: Hit(car, w[1], w.Length > 2 ? w[2] : null); break;
			case "enter" when car:
				// The tag is tried before the name, and only active objects are found.
				GameObject trigger = GameObject.FindWithTag(rest) ?? GameObject.Find(rest);
				if (trigger) car.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>());
				else Console.WriteLine("nothing active is tagged or named " + rest);
				break;
			case "slip" when car:
				// Each active wheel then reports this slip through GetGroundHit.
				foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>()) wheel.sidewaysSlip = Number(w[1]);
				break;
			case "show": Show(rest); return;
			case "pref": Console.WriteLine(rest + " = " + PlayerPrefs.GetInt(rest)); return;
			// These cases are reached only when the guards above failed because no Player is
			// active.
			case "stick" or "speed" or "hit" or "enter" or "slip": Console.WriteLine("no player car is active"); return;
			default: Console.WriteLine("commands: load, click, wait, stick, speed, hit, enter, slip, show, pref"); return;
		}
		Frame();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same way on any locale, and text that is not a
	/// number throws FormatException.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The physics engine's part for the player car's wheels, then the engine's frame.</summary>
	static void Frame()
	{
		GameObject car = GameObject.FindWithTag("Player");
		if (car)
			foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>())
			{
				// rpm is the speed over the wheel's circumference times 60: 10 m/s / (2π·0.35 ≈
				// 2.199 m) ≈ 4.55 rev/s ≈ 273 rpm.
				wheel.rpm = car.GetComponent<Rigidbody>().velocity.magnitude / (2 * MathF.PI * WheelRadius) * 60;
				// Only WheelFL and WheelFR match, so only the front wheels follow DriveMe's
				// currentsteer.
				if (wheel.name.StartsWith("WheelF")) wheel.steerAngle = car.GetComponent<DriveMe>().currentsteer;
			}
		Engine.Frame(FrameTime);
	}

	/// <summary>A UI button: the public method on the first object that has it, active ones first
	/// (an end screen's button may call a script on a hidden car).</summary>
	static void Click(string method, string arg)
	{
		// OrderBy is stable, so active objects come first and each group keeps creation order. The
		// array is a snapshot, so the call may add or destroy objects safely for the loop.
		foreach (GameObject g in Engine.objects.OrderBy(g => !g.activeInHierarchy).ToArray())
			foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
			{
				MethodInfo info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
				if (info == null) continue;
				// The text is converted to the first parameter's type, so "click Select 2" passes
				// the int 2; with no argument, Invoke gets null.
				object[] args = arg == null ? null : new object[] { Convert.ChangeType(arg, info.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
				try { info.Invoke(m, args); }
				catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
				// The search stops at the first match even when the call threw.
				return;
			}
		Console.WriteLine("no object has " + method);
	}

	/// <summary>The player car touches an object tagged tag, with the named part of its own or its body,
	/// at its own velocity.</summary>
	static void Hit(GameObject car, string tag, string part)
	{
		GameObject other = GameObject.FindWithTag(tag);
		// With no part the car itself touches; otherwise it is the first active descendant of that
		// name.
		Transform touched = part == null ? car.transform : car.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == part);
		if (!other || !touched)
		{
			Console.WriteLine("nothing to hit: " + tag + " " + part);
			return;
		}
		ContactPoint contact = new ContactPoint { point = touched.position, thisCollider = touched.GetComponent<Collider>() };
		// relativeVelocity is the car's own velocity, so a "speed" command sets how hard a later
		// hit lands.
		car.SendMessage("OnCollisionEnter", new Collision { gameObject = other, contacts = new[] { contact }, relativeVelocity = car.GetComponent<Rigidbody>().velocity });
	}

	/// <summary>An object's state and its components' public fields and properties; or, for an engine
	/// class such as RenderSettings or Time, its public static ones.</summary>
	static void Show(string name)
	{
		// An active object of that name wins over an inactive one.
		GameObject g = Engine.objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.name == name);
		// An engine class is used only when no object has the name.
		Type statics = typeof(Time).Assembly.GetType("UnityEngine." + name);
		if (!g && statics != null)
		{
			Console.WriteLine(name + ":" + Members(null, statics, BindingFlags.Static));
			return;
		}
		if (!g)
		{
			Console.WriteLine("no object named " + name);
			return;
		}
		Console.WriteLine(name + ": active " + g.activeSelf + ", tag " + g.tag + ", position " + g.transform.position + ", rotation " + g.transform.eulerAngles + ", parent " + Format(g.transform.parent));
		// Transform is skipped because the line above already prints it.
		foreach (Component c in g.GetComponents<Component>().Where(c => c is not Transform))
			Console.WriteLine("  " + c.GetType().Name + ":" + Members(c, c.GetType(), BindingFlags.Instance));
	}

	static string Members(object o, Type type, BindingFlags kind)
	{
		string text = "";
		foreach (MemberInfo m in type.GetMembers(BindingFlags.Public | kind))
			if (m.DeclaringType != typeof(UnityEngine.Object) && m.DeclaringType != typeof(Component))
				if (m is FieldInfo f) text += " " + f.Name + "=" + Format(f.GetValue(o));
				else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0) text += " " + p.Name + "=" + Format(p.GetValue(o));
		return text;
	}

	/// <summary>
	/// Case order matters. Mesh comes before Object so a mesh shows its vertices, and string comes
	/// before IEnumerable so text is not split into chars. A float keeps up to four decimals, so
	/// 1/3 prints 0.3333.
	/// </summary>
	static string Format(object value) => value switch
	{
		null => "null",
		Mesh mesh => "vertices " + Format(mesh.vertices),
		UnityEngine.Object o => o ? o.name : "destroyed",
		string s => s,
		float f => f.ToString("0.####", CultureInfo.InvariantCulture),
		System.Collections.IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
		_ => value.ToString(),
	};

	static void Splash()
	{
		BGSound sound = Add<BGSound>("ForSound");
		// Each public field of BGSound gets its own child AudioSource named after the field.
		foreach (FieldInfo source in typeof(BGSound).GetFields()) source.SetValue(sound, Add<AudioSource>(source.Name, sound.transform));
		Add<GoogleMobileAdsDemoScript>("ForAdd");
	}

	static void Garage()
	{
		choosecar garage = Add<choosecar>("choosecar");
		garage.GOList = new[] { Make("Car 1"), Make("Car 2"), Make("Car 3") };
		garage.playButton = Add<RawImage>("PlayButton");
		garage.backButton = Add<RawImage>("BackButton");
		garage.leftButton = Add<RawImage>("LeftButton");
		garage.rightButton = Add<RawImage>("RightButton");
		garage.modeAnimation = Add<Animation>("ModePanel");
	}

	static void MainScene()
	{
		GameObject joystick = Make("Joystick");
		Transform stick = Make("JoyObject", joystick.transform).transform;
		RawImage planeIcon = Add<RawImage>("PlaneIcon");
		Texture green = new Texture { name = "planegreen" }, red = new Texture { name = "planered" };
		Material skid = new Material { name = "skidMaterial" };
		// The three cars share one joystick, plane icon and pair of textures.
		GameObject[] cars = { Car("p_1"), Car("p_2"), Car("p_3") };
		foreach (DriveMe drive in cars.Select(c => c.GetComponent<DriveMe>()))
		{
			drive.JoyObject = stick;
			drive.joystick = joystick;
			drive.planeimg = planeIcon;
			drive.planegreen = green;
			drive.planered = red;
		}
		// GetComponentsInChildren still reaches the wheels of a hidden car, because the root is
		// always included and the wheels are themselves activeSelf.
		foreach (cskid wheel in cars.SelectMany(c => c.GetComponentsInChildren<cskid>())) wheel.skidMaterial = skid;

		// The map piece comes before the camera, as the scene's script order has it: MapSet makes the
		// chosen car active before PlayArea looks for the Player.
		MapSet map = Add<MapSet>("Map");
		// The fields c2 to c4 receive p_1 to p_3.
		map.c2 = cars[0];
		map.c3 = cars[1];
		map.c4 = cars[2];

		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0, 3, -8);
		camera.AddComponent<Camera>();
		FolowCam follow = camera.AddComponent<FolowCam>();
		follow.distance = new Vector3(0, 3, -8);
		follow.positiondamping = 5;
		follow.rotationdamping = 5;
		PlayArea play = camera.AddComponent<PlayArea>();
		play.levelGroup = new Transform[5];
		for (int route = 0; route < 5; route++)
		{
			play.levelGroup[route] = Make("Route " + (route + 1)).transform;
			// Route r gets three checkpoints at x = 50r and z = 100, 200 and 300, so the third
			// route's points lie at x = 100. Every route starts inactive.
			for (int point = 1; point <= 3; point++) Add<Collider>("CheckPoint", play.levelGroup[route]).transform.position = new Vector3(50 * route, 0, 100 * point);
			play.levelGroup[route].gameObject.SetActive(false);
		}
		play.freeGroup = new[] { Make("FreeObjects").transform };
		play.freeGroup[0].gameObject.SetActive(false);
		// Three start positions are set for CarPositionFree and one for CarPositionTime.
		play.CarPositionFree = new[] { new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(-20, 0, 0) };
		play.CarPositionTime = new[] { new Vector3(0, 0, 10) };
		play.skyBox = Enumerable.Range(1, 6).Select(i => new Material { name = "Sky " + i }).ToArray();
		play.mainCanvas = Add<Canvas>("MainCanvas");
		play.pauseAlert = Add<Canvas>("PauseCanvas");
		play.LevelFail = Add<Canvas>("GameOverCanvas");
		play.timesUpCanvas = Add<Canvas>("TimesUpCanvas");
		play.lowFuleCanvas = Add<Canvas>("OutOfFuelCanvas");
		// Of the canvases, only this one starts disabled.
		play.lowFuleCanvas.enabled = false;
		play.timeLevelCompleteCanvas = Add<Canvas>("LevelCompleteCanvas");
		play.booster = Add<Button>("BoosterButton");
		play.FR = Add<RawImage>("GearImage");
		play.timeText = Add<Text>("TimeText");
		play.fuleImage = Add<Image>("FuelImage");
		play.FullfuleImage = Add<Image>("FuelFrame");
		play.oneStar = new Texture { name = "oneStar" };
		play.twoStar = new Texture { name = "twoStar" };
		play.threeStar = new Texture { name = "threeStar" };
		play.starImage = Add<RawImage>("StarImage");
		play.joyStick = joystick;

		// These tagged objects serve as targets for the hit and enter commands.
		Make("City", null, "CITY").AddComponent<Collider>();
		Make("Road", null, "Road").AddComponent<Collider>();
	}

	/// <summary>A vehicle, hidden until chosen: body, wings' clip, doors, a breakable bumper, wheels
	/// with their meshes, boosters, smoke and two fans, the front one main.</summary>
	static GameObject Car(string name)
	{
		// Every car carries the Player tag, but hidden cars are invisible to FindWithTag.
		GameObject car = Make(name, null, "Player");
		Transform body = car.transform;
		car.AddComponent<Collider>();
		car.AddComponent<Rigidbody>();
		car.AddComponent<Animation>();
		car.AddComponent<RCCCarControllerV2>();
		DriveMe drive = car.AddComponent<DriveMe>();
		drive.booster = new[] { Add<ParticleSystem>("BoosterLeft", body), Add<ParticleSystem>("BoosterRight", body) };
		drive.Smoke = new[] { Add<ParticleSystem>("Smoke", body) };
		HeadParent head = car.AddComponent<HeadParent>();
		head.DoorLeft = Part("DoorLeft", body).AddComponent<ConfigurableJoint>().gameObject;
		head.DoorRight = Part("DoorRight", body).AddComponent<ConfigurableJoint>().gameObject;
		Part("Bumper", body).AddComponent<ChildDestroy>();
		foreach (string side in new[] { "FL", "FR", "RL", "RR" })
		{
			WheelCollider wheel = Add<WheelCollider>("Wheel" + side, body);
			// FL sits at (-0.8, 0, 1.3) and RR at (0.8, 0, -1.3). The "Wheel" + side name is what
			// Frame's "WheelF" test matches.
			wheel.transform.localPosition = new Vector3(side[1] == 'L' ? -0.8f : 0.8f, 0, side[0] == 'F' ? 1.3f : -1.3f);
			wheel.gameObject.AddComponent<cskid>();
			Add<WheelAlignment>("WheelMesh" + side, body).correspondingCollider = wheel;
		}
		foreach (string fanName in new[] { "MainFan", "Fan" })
		{
			Fan fan = Part(fanName, body, "FAN").AddComponent<Fan>();
			fan.DM = drive;
			// Only MainFan gets Imain 1.
			fan.Imain = fanName == "MainFan" ? 1 : 0;
			fan.gameObject.AddComponent<FanRotate>();
		}
		// During a build SetActive runs no OnDisable, and Load later wakes only the active
		// objects, so these cars stay asleep until shown.
		car.SetActive(false);
		return car;
	}

	static GameObject Part(string name, Transform parent, string tag = "Untagged")
	{
		GameObject part = Make(name, parent, tag);
		// The Collider lets a part serve as a contact's thisCollider in Hit.
		part.AddComponent<Collider>();
		return part;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

	static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		// The constructor adds the object to Engine.objects, and during a build AddComponent does
		// not wake behaviours.
		GameObject g = new GameObject(name) { tag = tag };
		if (parent) g.transform.parent = parent;
		return g;
	}
}
