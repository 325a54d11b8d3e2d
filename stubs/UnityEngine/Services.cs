// Stand-in for the Unity engine (headless): Debug, Input and the location service, PlayerPrefs, WWW, Resources and AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One line on standard output per call, from any thread.
	public static class Debug
	{
		static readonly object gate = new object();
		internal static readonly List<string> history = new List<string>();

		public static void Log(object message) => Write(message);
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);

		internal static string[] Lines(bool clear)
		{
			lock (gate)
			{
				string[] lines = history.ToArray();
				if (clear) history.Clear();
				return lines;
			}
		}

		static void Write(object message)
		{
			string line = (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' ');
			lock (gate)
			{
				Console.Out.WriteLine(line);
				history.Add(line);
			}
		}
	}

	// The mouse is set by EngineHost (Click, Drag); button 0 only.
	public static class Input
	{
		internal static bool down, up;
		public static Vector3 mousePosition { get; internal set; }
		public static LocationService location { get; private set; } = new LocationService();
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		internal static void EndFrame() => down = up = false;

		internal static void Reset()
		{
			down = up = false;
			mousePosition = Vector3.zero;
			location = new LocationService();
		}
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude, longitude, altitude, horizontalAccuracy;
		public double timestamp;
	}

	// On only when the setting LOCATION="lat,lng" is given; Start then runs at once with that fix.
	public class LocationService
	{
		public bool isEnabledByUser => Fix(out _);
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get; private set; }

		public void Start()
		{
			if (!Fix(out LocationInfo fix)) return;
			lastData = fix;
			status = LocationServiceStatus.Running;
		}

		public void Stop() => status = LocationServiceStatus.Stopped;

		static bool Fix(out LocationInfo fix)
		{
			fix = default;
			string[] s = EngineHost.Setting("LOCATION")?.Split(',');
			if (s == null || s.Length != 2
				|| !float.TryParse(s[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fix.latitude)
				|| !float.TryParse(s[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fix.longitude)) return false;
			fix.horizontalAccuracy = 10f;
			fix.timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
			return true;
		}
	}

	// In memory; loaded from and saved on every change to the file that the setting PLAYERPREFS names, when set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				string file = EngineHost.Setting("PLAYERPREFS");
				prefs = !string.IsNullOrEmpty(file) && File.Exists(file)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
					: new Dictionary<string, string>();
				return prefs;
			}
		}

		static bool Get(string key, char kind, out string value)
		{
			value = Prefs.TryGetValue(key, out string v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
			return value != null;
		}

		static void Put(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt(string key, int value) => Put(key, "i" + value.ToString(CultureInfo.InvariantCulture));
		public static string GetString(string key, string defaultValue = "") => Get(key, 's', out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Put(key, "s" + value);
		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void Save()
		{
			string file = EngineHost.Setting("PLAYERPREFS");
			if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(Prefs));
		}

		internal static void Forget() => prefs = null;
	}

	// A real HTTP GET in the background; the setting WWW_REDIRECT ("http://127.0.0.1:PORT") replaces scheme, host and port.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string err, body = "";

		public WWW(string url)
		{
			// Every request goes to this machine: WWW_REDIRECT, else the GeoServer replacement's default address.
			string to = EngineHost.Setting("WWW_REDIRECT");
			this.url = (string.IsNullOrEmpty(to) ? "http://127.0.0.1:8080" : to.TrimEnd('/')) + new Uri(url).PathAndQuery;
			_ = Fetch();
		}

		public string url { get; }
		public bool isDone => done;
		public string error => done ? err : null;
		public string text => done ? body : "";

		async Task Fetch()
		{
			try
			{
				using HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false);
				body = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
		}
	}

	// Loads <AppContext.BaseDirectory>/Resources/<path>.png as a blank Texture2D of the PNG's size.
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) || !File.Exists(file)) return null;
			byte[] b = File.ReadAllBytes(file);
			int Be(int at) => b.Length < at + 4 ? 0 : b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
			return new Texture2D(Be(16), Be(20)) { name = Path.GetFileName(path) };
		}
	}

	// The Java side is the phone's: a call is only logged.
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) =>
			Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
	}
}
