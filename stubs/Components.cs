// Stand-in for the game engine (UnityEngine, UnityEngine.UI): the components and assets the game's scripts use. They
// hold state and nothing more: no renderer, no physics simulation, no audio output. Wheel and collision
// values are set by the host, which stands in for the physics engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		bool kinematic;

		public Vector3 velocity;
		public bool useGravity = true;
		public float mass = 1;

		/// <summary>Setting it clears the velocity, as the physics engine does.</summary>
		public bool isKinematic
		{
			get => kinematic;
			set { kinematic = value; velocity = new Vector3(); }
		}
	}

	public class Collider : Component { }

	public struct WheelHit
	{
		public Vector3 point;
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float steerAngle, rpm, sidewaysSlip;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit { point = transform.position, sidewaysSlip = sidewaysSlip };
			return true;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider thisCollider;
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public class ConfigurableJoint : Component
	{
		public ConfigurableJointMotion angularYMotion;
	}

	public class AnimationState
	{
		internal string name;
		public float speed = 1;

		public override string ToString() => name + " at speed " + speed;
	}

	/// <summary>The clips are blank, so one that is played goes on playing.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public bool isPlaying { get; private set; }
		public AnimationState clip { get; private set; }

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };

		public void Play() => isPlaying = true;

		public void Play(string animation)
		{
			clip = this[animation];
			isPlaying = true;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
	}

	public class AudioListener : Behaviour { }

	/// <summary>The clips are blank, so a sound that is played goes on until it is stopped.</summary>
	public class AudioSource : Behaviour
	{
		public float pitch = 1, volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Canvas : Behaviour { }

	public class Material : Object { }

	public class Texture : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;

		/// <summary>Nothing draws here, so there are no normals to keep.</summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	/// <summary>A real HTTP GET, finished in the constructor. This machine stands for the internet: the
	/// request goes to WWW_URL (http://localhost:8080/ when unset), never to the address the game names.
	/// error is null when an answer came, else the failure's message.</summary>
	public class WWW
	{
		public string error { get; }

		public WWW(string url)
		{
			using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
			try { client.GetAsync(Environment.GetEnvironmentVariable("WWW_URL") ?? "http://localhost:8080/").Wait(); }
			catch (Exception e) { error = e.GetBaseException().Message; }
		}
	}
}

namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		public Texture texture;
		public RectTransform rectTransform { get; } = new RectTransform();
	}

	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine
{
	public class RectTransform
	{
		public Vector2 pivot;

		public override string ToString() => "pivot " + pivot;
	}
}
