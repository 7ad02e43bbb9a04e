// Stand-in for the Unity engine's values, services and device that the scripts call; the device's output is printed.
namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 right => new Vector3(1, 0, 0);
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
}

// Kept as Euler angles in degrees; Rotate adds angles, exact for a turn about one axis.
public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion LookRotation(Vector3 f) =>
        new Quaternion { eulerAngles = new Vector3(-MathF.Atan2(f.y, MathF.Sqrt(f.x * f.x + f.z * f.z)), MathF.Atan2(f.x, f.z), 0) * (180 / MathF.PI) };
}

// Drawn only in the editor's scene view, which is not here.
public struct Color
{
    public static Color green => new Color();
}

public record struct Rect(float x, float y, float width, float height);

public static class Mathf
{
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Round(float f) => MathF.Round(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Time
{
    public static float timeScale = 1;
    /// <summary>
    /// A fixed 0.02 per frame times timeScale, where Unity's deltaTime measures the real frame
    /// time.
    /// </summary>
    public static float deltaTime => 0.02f * timeScale;
}

public static class Screen
{
    public const int width = 1920, height = 1080;
}

public enum KeyCode
{
    Escape
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<string> keys = new();
    public static Vector3? tap;
    internal static HashSet<string> held = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKey(KeyCode key) => keys.Contains(key.ToString().ToLower());
    public static bool GetKeyDown(string name) => keys.Contains(name) && !held.Contains(name);
}

// Kept in memory for the run.
public static class PlayerPrefs
{
    public static SortedDictionary<string, object> values = new();

    public static bool HasKey(string key) => values.ContainsKey(key);
    public static int GetInt(string key) => values.GetValueOrDefault(key) is int i ? i : 0;
    public static void SetInt(string key, int value) => values[key] = value;
    public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";
    public static void SetString(string key, string value) => values[key] = value;
    public static void DeleteAll() => values.Clear();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine("[log] " + message);

    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }
}

public static class Application
{
    public static int loadedLevel { get; internal set; }
    public static void LoadLevel(int index) => Engine.pending = index;
    public static void LoadLevel(string name) => LoadLevel(Engine.levels.FindIndex(l => l.name == name));
    public static void OpenURL(string url) => Console.WriteLine("[open] " + url);

    public static void Quit()
    {
        Console.WriteLine("[quit]");
        Engine.quit = true;
    }
}

public enum AndroidActivityIndicatorStyle
{
    Large
}

public static class Handheld
{
    static AndroidActivityIndicatorStyle style;

    public static void Vibrate() => Console.WriteLine("[vibrate]");
    public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle s) => style = s;
    public static void StartActivityIndicator() => Console.WriteLine("[loading indicator: " + style + "]");
}

public record WaitForSeconds(float seconds);

public static class GUI
{
    public static GUISkin skin;

    /// <summary>
    /// Draws nothing and ignores text and style. It is true in any frame whose tap lies inside the
    /// rectangle, while Unity's is true on a click released over the button it draws.
    /// </summary>
    public static bool Button(Rect r, string text, GUIStyle style) =>
        Input.tap is Vector3 p && p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
}

public class GUISkin
{
    public GUIStyle[] customStyles;
}

public class GUIStyle
{
}

public class GUIText : Behaviour
{
    public string text;
    public int fontSize;
    public override string ToString() => $" \"{text?.Replace("\n", " ")}\" size {fontSize}";
}

public class Texture : Object
{
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public bool mute;
    public AudioClip clip;
    public override string ToString() => mute ? " muted" : "";

    public void PlayOneShot(AudioClip sound, float volumeScale)
    {
        if (!mute)
        {
            Console.WriteLine("[sound] " + sound.name);
        }
    }
}

// Animations are not played here.
public class Animator : Behaviour
{
    public void SetTrigger(string name)
    {
    }
}

public class Rigidbody : Component
{
}

public class SerializeField : Attribute
{
}

public class RequireComponent : Attribute
{
    public RequireComponent(Type type)
    {
    }
}
