// Stand-in for the Unity engine's services: Application, PlayerPrefs (kept in a file), Resources,
// Input (fed by the player), AudioSource (no sound device, so it logs what it plays), WWW (a real
// HTTP GET) and the Java bridge for the device locale.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>This is the Android build, so no other platform is ever reported.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>A folder under $XDG_DATA_HOME, else ~/.local/share.</summary>
		public static string persistentDataPath
		{
			get
			{
				string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
				if (string.IsNullOrEmpty(data)) data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
				return Path.Combine(data, "cube-puzzle");
			}
		}

		/// <summary>The player loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestScene(name); }

		public static void Quit() { Engine.quitRequested = true; }
	}

	/// <summary>Values are written to a file under persistentDataPath on every Set, so they survive a restart.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null) store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				return store;
			}
		}

		internal static void Unload() { store = null; }

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(Data));
		}

		public static int GetInt(string key)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : 0;
		}

		public static string GetString(string key)
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : "";
		}

		public static void SetInt(string key, int value)
		{
			Data.ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Data.strings[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.txt next to the build output, or returns null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (systemTypeInstance != typeof(TextAsset) || !File.Exists(file)) return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	/// <summary>The player sets the input for one frame at a time.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool mouseDown;
		static KeyCode key;

		public static bool GetKeyDown(KeyCode code) { return key == code && code != KeyCode.None; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static void Press(KeyCode code) { key = code; }

		public static void Touch(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0f);
			mouseDown = true;
		}

		internal static void Clear()
		{
			mouseDown = false;
			key = KeyCode.None;
		}
	}

	/// <summary>There is no sound device: it logs one line for what it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying;
		bool muted;

		public bool mute
		{
			get { return muted; }
			set
			{
				if (muted != value && isPlaying) Engine.Log("sound: " + ClipName(clip) + (value ? " muted" : " unmuted"));
				muted = value;
			}
		}

		static string ClipName(AudioClip c) { return c == null ? "(none)" : c.name; }

		public void Play()
		{
			isPlaying = true;
			Engine.Log("sound: " + ClipName(clip) + " " + volume + (loop ? " loop" : "") + (muted ? " muted" : ""));
		}

		public void Stop()
		{
			if (isPlaying) Engine.Log("sound: " + ClipName(clip) + " stopped");
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			Engine.Log("sound: " + ClipName(c) + " " + volumeScale + (muted ? " muted" : ""));
		}
	}

	/// <summary>
	/// An asynchronous HTTP GET. It goes wherever the URL points, through the proxy that the standard
	/// http_proxy variable names when it is set.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task<string[]> request;

		public WWW(string url)
		{
			request = Get(url);
			lock (pending) pending.Add(this);
		}

		static async Task<string[]> Get(string url)
		{
			HttpClientHandler handler = new HttpClientHandler();
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (!string.IsNullOrEmpty(proxy)) handler.Proxy = new WebProxy(proxy);
			using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
			{
				try
				{
					HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
					string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return new string[] { body, error };
				}
				catch (Exception e)
				{
					return new string[] { "", e.Message };
				}
			}
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return isDone ? request.Result[0] : ""; } }
		public string error { get { return isDone ? request.Result[1] : null; } }

		public void Dispose()
		{
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		/// <summary>A frame waits for requests in flight, so a reply from this machine comes within one frame.</summary>
		internal static void WaitForPending()
		{
			WWW[] list;
			lock (pending)
			{
				list = pending.ToArray();
				pending.Clear();
			}
			foreach (WWW www in list) www.request.Wait(TimeSpan.FromSeconds(15));
		}
	}

	/// <summary>The Java bridge: only java.util.Locale's default locale and its country are answered.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly CultureInfo culture;

		internal AndroidJavaObject(CultureInfo culture) { this.culture = culture; }

		protected AndroidJavaObject() { }

		/// <summary>getCountry, from this machine's locale; "" when it names no country.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName != "getCountry" || culture == null) throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
			string country = culture.Name.Contains("-") ? new RegionInfo(culture.Name).TwoLetterISORegionName : "";
			return (T)(object)country;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className != "java.util.Locale" || methodName != "getDefault") throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
			return (T)(object)new AndroidJavaObject(CultureInfo.CurrentCulture);
		}
	}
}
