// A plain stand-in for the Unity engine, not its code: saved data, assets, sound, particles and the
// application's settings, as the game's scripts use them. There is no sound device: a one-shot sound is
// printed by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Kept in a file, so a second start of the program reads the first one's save. The file is named by
	/// the environment variable PLAYERPREFS_PATH, by default under the user's config folder. Changes are
	/// written by Save, which the host calls after each frame, and at exit.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> prefs;
		static bool changed;

		static PlayerPrefs()
		{
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
		}

		static string FilePath
		{
			get {
				return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "playerprefs.txt");
			}
		}

		static Dictionary<string, object> Prefs
		{
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath)) {
						foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t'))) {
							prefs[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
						}
					}
				}
				return prefs;
			}
		}

		static void Set(string key, object value)
		{
			Prefs[key] = value;
			changed = true;
		}

		public static void Save()
		{
			if (changed) {
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
				File.WriteAllLines(FilePath, prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t"
					+ (p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : p.Value)));
				changed = false;
			}
		}

		static T Get<T>(string key, T missing) { return Prefs.TryGetValue(key, out object v) && v is T t ? t : missing; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static string GetString(string key) { return Get(key, ""); }

		public static void DeleteAll()
		{
			prefs = new Dictionary<string, object>();
			changed = false;
			File.Delete(FilePath);
		}
	}

	/// <summary>
	/// Files under the game's Resources folder, copied beside the program, load as TextAssets; other assets
	/// are added by the host under their paths, as Unity's asset database holds them.
	/// </summary>
	public static class Resources
	{
		internal static List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

		public static void Add(string path, Object asset) { assets.Add(new KeyValuePair<string, Object>(path, asset)); }

		public static Object Load(string path)
		{
			foreach (var a in assets) {
				if (a.Key == path) return a.Value;
			}
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static T[] LoadAll<T>(string folder) where T : Object
		{
			return assets.Where(a => a.Key.StartsWith(folder + "/")).Select(a => a.Value).OfType<T>().ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Debug.Log("sound " + clip.name); }
	}

	public class ParticleSystem : Component
	{
		float rate;
		/// <summary>Particles a second; never below zero.</summary>
		public float emissionRate { get { return rate; } set { rate = Math.Max(0, value); } }
	}

	public enum SystemLanguage { English, German, French, Spanish, Portuguese, Italian, Slovak, Unknown }

	public static class Application
	{
		public static int targetFrameRate;

		/// <summary>The process's culture (from LANG), by its language's English name.</summary>
		public static SystemLanguage systemLanguage
		{
			get {
				try {
					string name = CultureInfo.GetCultureInfo(CultureInfo.CurrentCulture.TwoLetterISOLanguageName).EnglishName;
					return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
				} catch (CultureNotFoundException) {
					return SystemLanguage.Unknown;
				}
			}
		}
	}

	/// <summary>Java is only there on Android: off it, making one throws.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) { throw new InvalidOperationException("Java classes are only available on Android"); }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
