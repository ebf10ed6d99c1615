// Stand-in for the Unity engine, written for this project: camera, sprites, text assets, 2D box
// colliders, silent audio, Resources and scene loading.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Unity's Camera.main returns the first enabled camera tagged "MainCamera"; this stub
        /// ignores tags and returns the first enabled Camera, or null when there is none.
        /// </summary>
        public static Camera main { get { return Player.components(true).OfType<Camera>().FirstOrDefault(c => c.enabled); } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(centre.x + (position.x * 2f - 1f) * halfWidth, centre.y + (position.y * 2f - 1f) * halfHeight, centre.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Unity's AudioClip has no public constructor that takes a name; this stub lets a silent
        /// clip be made from its name alone.
        /// </summary>
        public AudioClip(string name) { this.name = name; }
    }

    // Plays silently: it only keeps which clip plays, and at what volume.
    public class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip { get; set; }
        public float volume { get { return level; } set { level = Math.Clamp(value, 0f, 1f); } }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        // A prefab the host registered, else Assets/Resources/<path>.png as a sprite, else null.
        public static Object Load(string path)
        {
            if (Player.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string file = Directory.GetCurrentDirectory() + "/Assets/Resources/" + path + ".png";
            return File.Exists(file) ? new Sprite { name = path } : null;
        }

        // A TextAsset is Assets/Resources/<path>.txt or .csv, else null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset)) return Load(path) as T;
            string file = new[] { ".txt", ".csv" }.Select(extension => Directory.GetCurrentDirectory() + "/Assets/Resources/" + path + extension).FirstOrDefault(File.Exists);
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return Player.components(false).Where(type.IsInstanceOfType).ToArray(); }
    }

    public class AsyncOperation
    {
        internal string scene;
        internal int requestedAt;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Player.requestLoad(sceneName); }
    }
}

namespace UnityEngine.Audio
{
    // The scripts import this namespace; nothing in it is called.
    internal static class AudioNamespace { }
}
