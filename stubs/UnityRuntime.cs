// Stand-in for the Unity engine's runtime services and built-in components (UnityEngine): PlayerPrefs kept in a file
// as a device keeps them, Resources read from files beside the program, Application, the camera and renderers.
// Nothing is drawn. Not Unity: only what the game calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Writes the file on every set; Unity keeps changes in memory until PlayerPrefs.Save
            // or quitting.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object =>
            new TextAsset { text = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt")) } as T;
    }

    public static class Application
    {
        /// <summary>
        /// Starts at 60 and sets the fixed frame step; Unity's default is -1.
        /// </summary>
        public static int targetFrameRate = 60;
        public static void OpenURL(string url) => System.Console.WriteLine("[device] open " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        /// <summary>
        /// Each new camera becomes main here; Unity's Camera.main is the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public Camera() { main = this; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force;
        public void AddForce(Vector2 added) => force = new Vector2(force.x + added.x, force.y + added.y);
    }

    public class MeshRenderer : Behaviour
    {
        public int sortingOrder;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;
    }
}
