// Stand-in for the Unity engine: time, input, application, preferences, log, camera, audio and
// renderers. Nothing is drawn or played. No engine code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float frameTime, fixedTime;
        internal static bool inFixedStep;

        public static float timeScale = 1;

        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : Host.frameLength * timeScale;

        public static float time => inFixedStep ? fixedTime : frameTime;
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static bool GetKey(string name) => held.Contains(name);

        public static bool GetKeyDown(string name) => down.Contains(name);

        public static bool GetKeyUp(string name) => up.Contains(name);
    }

    public static class Application
    {
        internal static int? levelToLoad;

        public static bool isMobilePlatform => Host.mobilePlatform;

        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) => levelToLoad = index;

        /// <summary>
        /// This only writes the address to standard error, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values live in memory for one run only, whereas Unity's PlayerPrefs keep them on
        /// disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class QualitySettings
    {
        internal static int level;

        /// <summary>
        /// This only stores the index, whereas Unity applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawRay(Vector3 from, Vector3 direction) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main =>
            Host.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AudioClip : Object
    {
        public AudioClip(float length) { this.length = length; }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        float playingUntil = -1;

        public bool isPlaying => clip != null && Time.time < playingUntil;

        public void Play() => playingUntil = clip == null ? -1 : Time.time + clip.length;

        public void Stop() => playingUntil = -1;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float playbackSpeed = 1;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }
}
