// Stand-in for the Unity engine's frame loop, clock, screen and camera. The host calls EngineLoop.Step once a frame.
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<(float time, GameObject target)> _destroyQueue = new List<(float, GameObject)>();

		// Forgets the scene and the clock, so a new scene can be built.
		public static void Reset()
		{
			objects.Clear();
			_destroyQueue.Clear();
			Time.time = Time.deltaTime = 0f;
		}

		// One frame: Awake for what became active, Start once before a behaviour's first Update, then Update and
		// LateUpdate on the enabled behaviours of active GameObjects.
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;

			// Awaken walks down from each root, so every object is reached once.
			foreach (GameObject gameObject in objects.Where(g => g.transform.parent == null).ToList())
			{
				Awaken(gameObject);
			}

			List<MonoBehaviour> behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

			foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}

			foreach (string method in new[] { "Update", "LateUpdate" })
			{
				foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && !b.destroyed))
				{
					Call(behaviour, method);
				}
			}

			foreach (var entry in _destroyQueue.Where(e => e.time <= Time.time).ToList())
			{
				_destroyQueue.Remove(entry);
				Remove(entry.target);
			}
		}

		internal static void Destroy(GameObject target, float time) => _destroyQueue.Add((time, target));

		internal static void Awaken(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}

			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Awaken(child.gameObject);
			}
		}

		private static void Remove(GameObject gameObject)
		{
			gameObject.isDestroyed = true;
			objects.Remove(gameObject);
			gameObject.transform.parent?.children.Remove(gameObject.transform);

			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Remove(child.gameObject);
			}
		}

		// Finds the message by name whatever its access, as the engine does.
		private static void Call(MonoBehaviour behaviour, string method)
		{
			for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);

				if (info != null)
				{
					info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public class Camera : MonoBehaviour
	{
		public float fieldOfView = 60f;

		public static Camera main => EngineLoop.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// A perspective camera's ray from its position through a pixel.
		public Ray ScreenPointToRay(Vector3 pixel)
		{
			float tan = MathF.Tan(fieldOfView * MathF.PI / 360f);
			Vector3 local = new Vector3((2f * pixel.x / Screen.width - 1f) * tan * Screen.width / Screen.height, (2f * pixel.y / Screen.height - 1f) * tan, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
