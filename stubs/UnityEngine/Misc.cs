// Stand-in for the rest of UnityEngine that the scripts use: Application, PlayerPrefs kept in a
// file, Resources (the host's assets and the files under Resources/), the gyro, audio that prints
// what it plays, the Animator as a store of parameters and the current clip, particle systems,
// colliders and canvas groups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { English, German, French, Spanish, Italian, Japanese, Chinese, Unknown }

    public static class Application
    {
        /// <summary>The device's language, set by the host.</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath => Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.path));
    }

    /// <summary>Kept in a JSON file whose path comes from PLAYERPREFS_PATH; written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ar-colouring-book", "playerprefs.json");

        internal static void Load()
        {
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// A host's asset, or a file under Resources/ beside the build: JSON fills the fields of a
        /// ScriptableObject (a name in a field of an asset type makes a placeholder of that name),
        /// anything else is a TextAsset. Null when there is none.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (Engine.assets.TryGetValue(path, out Object asset) || cache.TryGetValue(path, out asset))
            {
                return asset;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                return null;
            }
            if (file.EndsWith(".json") && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = (Object)Activator.CreateInstance(type);
                foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                {
                    FieldInfo f = type.GetField(p.Name);
                    if (f != null && typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        var placeholder = (Object)Activator.CreateInstance(f.FieldType);
                        placeholder.name = p.Value.GetString();
                        f.SetValue(asset, placeholder);
                    }
                    else if (f != null)
                    {
                        f.SetValue(asset, p.Value.Deserialize(f.FieldType));
                    }
                }
            }
            else
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }

        /// <summary>Forgets the files loaded so far, and says so as the player's log does.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            cache.Clear();
            Debug.Log("Unloading unused assets");
            return new AsyncOperation();
        }
    }

    public class Gyroscope
    {
        public bool enabled;
        /// <summary>Set by the host, which plays the phone.</summary>
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        public static bool compensateSensors;
        public static Gyroscope gyro = new Gyroscope();
    }

    public class AudioClip : Object
    {
        public float length = 2f;
    }

    /// <summary>Prints a line with the game time for each sound it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying => playing && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            if (clip != null)
            {
                playing = true;
                startTime = Time.time;
                Report(clip);
            }
        }

        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) => Report(oneShot);
        void Report(AudioClip played) => Console.WriteLine("[" + Mathf.F(Time.time) + "] sound: " + played.name + " (" + name + ")");
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        /// <summary>The clips of its controller, and the one playing now.</summary>
        public AnimationClip[] animationClips = new AnimationClip[0];
        public AnimationClip currentClip;
        Dictionary<string, bool> bools;
        Dictionary<string, float> floats;

        public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
        public float GetFloat(string name) => floats != null && floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => (floats ??= new Dictionary<string, float>())[name] = value;

        public void Play(string stateName)
        {
            currentClip = animationClips.FirstOrDefault(c => c.name == stateName) ?? new AnimationClip { name = stateName };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return currentClip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = currentClip } };
        }

        internal string Describe()
        {
            IEnumerable<string> parameters = (bools ?? new Dictionary<string, bool>()).Select(p => p.Key + "=" + p.Value)
                .Concat((floats ?? new Dictionary<string, float>()).Select(p => p.Key + "=" + Mathf.F(p.Value)));
            return "animator " + (currentClip == null ? "-" : currentClip.name) + " " + string.Join(" ", parameters);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
