// Stand-in for the engine's services and plain components: Time, PlayerPrefs (kept in memory,
// saved to the file the host names), Application, SystemInfo, RenderSettings, Resources, Input,
// Screen, Physics (raycasts against box colliders), renderers, materials, camera, light,
// particles and CanvasGroup. Nothing is drawn: components only hold the values scripts set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
        public static float time { get { return Engine.time; } }
        public static float realtimeSinceStartup { get { return Engine.unscaledTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>The file that Save writes and Load reads; null keeps the values in memory only.</summary>
        public static string FilePath;

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value.ToString(); }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value ?? string.Empty; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        internal static void Clear() { values.Clear(); }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>One line a key: the key, a tab, the value.</summary>
        public static void Save()
        {
            // With FilePath null nothing is written. Unity's Save writes the values to the
            // platform's storage.
            if (FilePath == null) return;
            File.WriteAllLines(FilePath, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Both values are fixed here. Unity reports whether the game runs in the editor and
        /// whether it is in play mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
    }

    public static class SystemInfo
    {
        public static bool supportsVibration { get { return true; } }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920. Unity gives the current screen or window size in
        /// pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.pointerPosition; } }
        /// <summary>
        /// Only button 0 can ever read as pressed. Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.pointerDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pointerDownFrame == Engine.frameCount; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            // Only BoxColliders are tested. Unity's Raycast hits every kind of collider.
            foreach (var c in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // d is measured in lengths of the direction vector, so it equals world distance
                // only for a unit direction. Unity measures distance in world units whatever the
                // direction's length.
                if (c.Intersect(origin, direction, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = origin + direction * d };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Ray against the box's axis-aligned bounds (slab test).</summary>
        internal bool Intersect(Vector3 o, Vector3 d, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            Vector3 c = transform.TransformPoint(center);
            // Starting tmin at 0 makes a ray that begins inside the box hit it at distance 0, but
            // Unity does not report a collider that contains the ray's origin. The box's rotation
            // is ignored here, while Unity tests the box as rotated.
            float tmin = 0, tmax = float.MaxValue;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, cc = { c.x, c.y, c.z }, hh = { half.x, half.y, half.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = cc[i] - hh[i], hi = cc[i] + hh[i];
                if (Math.Abs(dd[i]) < 1e-8f) { if (oo[i] < lo || oo[i] > hi) return false; continue; }
                float t1 = (lo - oo[i]) / dd[i], t2 = (hi - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// This returns the first enabled camera. Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; }
        /// <summary>
        /// Clear and Emit do nothing, and Play only sets isPlaying. Unity's particle system
        /// actually removes or emits particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene, isLoaded = Engine.sceneLoaded }; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadSceneAsync(sceneBuildIndex); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Keeps every custom event, in order, where a test or the host can read it.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static Action<string, IDictionary<string, object>> OnEvent;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            OnEvent?.Invoke(customEventName, eventData);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
}
