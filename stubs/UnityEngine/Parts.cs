// Stand-in for the Unity engine: values, input, saved prefs, sound, UI and tiles as plain state, as the
// game's scripts call them. Nothing is drawn and no sound is played: a clip that plays prints its name.
namespace UnityEngine
{
	public record struct Vector2(float x, float y);
	public record struct Vector3Int(int x, int y, int z);

	public record struct Vector3(float x, float y, float z = 0)
	{
		public static readonly Vector3 right = new(1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public static class Mathf
	{
		public static float Abs(float f) => MathF.Abs(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
	}

	public static class Random
	{
		static readonly System.Random random = new();

		// The int form excludes the maximum; the float form includes both ends.
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;
	}

	public static class Time
	{
		/// <summary>
		/// Every frame advances time by a fixed 0.02 s here, whereas Unity's deltaTime is the
		/// measured frame time and varies.
		/// </summary>
		public const float deltaTime = 0.02f;
	}

	public static class Screen
	{
		/// <summary>
		/// The width is a fixed, writable 800 here, while in Unity it is read-only and reports the
		/// actual window.
		/// </summary>
		public static int width = 800;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum KeyCode { Space, LeftArrow, RightArrow, Mouse0 }

	// The host fills Held and Pressed; a press lasts one frame.
	public static class Input
	{
		public static readonly HashSet<KeyCode> Held = new(), Pressed = new();
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) => Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Pressed.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
	}

	// Ints by key, kept in PlayerPrefs.txt in the working folder.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists(FileName)
			? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new();

		public static int GetInt(string key) => Prefs.GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => $"{p.Key}={p.Value}"));
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// isPlaying stays true until Stop here, unlike Unity, where it turns false when a clip
		/// that does not loop ends.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			PlayClipAtPoint(clip, transform.position);
		}

		public void Stop() => isPlaying = false;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log($"play {clip.name}");
	}

	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new();
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Component { }

	public class ParticleSystem : Component
	{
		public void Play() { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() => calls.ToList().ForEach(call => call());
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component
	{
		public Events.UnityEvent onClick = new();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.Tilemaps
{
	public class TileBase : Object { }

	public class Tilemap : Component
	{
		readonly Dictionary<Vector3Int, TileBase> tiles = new();
		public void ClearAllTiles() => tiles.Clear();

		public void SetTiles(Vector3Int[] positionArray, TileBase[] tileArray)
		{
			for (var i = 0; i < positionArray.Length; i++)
				tiles[positionArray[i]] = tileArray[i];
		}

		public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);
	}
}
