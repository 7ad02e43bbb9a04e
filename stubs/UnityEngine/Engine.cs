// Stand-in for the Unity engine's core: objects, components, levels, a plain frame loop and box physics; no renderer.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static List<(string name, Action build)> levels = new();
    public static bool quit;
    internal static int pending = -1;
    internal static Transform scene = new GameObject("scene").transform;
    static int frameCount;
    static float time;
    static List<(float due, int frame, Action act)> timers = new();
    static HashSet<(Collider, Collider)> contacts = new();

    public static void Load(int level)
    {
        scene.children.Clear();
        timers.Clear();
        contacts.Clear();
        Application.loadedLevel = level;
        levels[level].build();
    }

    public static void Frame()
    {
        if (pending >= 0)
        {
            Load(pending);
            pending = -1;
        }
        frameCount++;
        time += Time.deltaTime;
        foreach (var b in Scripts().Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        if (Time.timeScale != 0)
        {
            // FixedUpdate runs once per frame over a fixed 0.02-second step, unlike Unity, where
            // the number of fixed steps in a frame follows real elapsed time.
            SendAll("FixedUpdate");
            Step();
        }
        SendAll("Update");
        foreach (var t in timers.Where(t => t.frame < frameCount && t.due <= time + 0.0001f).ToList())
        {
            timers.Remove(t);
            t.act();
        }
        SendAll("LateUpdate");
        // Unity: once to lay out, once to repaint.
        SendAll("OnGUI");
        SendAll("OnGUI");
        Input.held = new HashSet<string>(Input.keys);
    }

    public static List<GameObject> Live(Transform parent = null) =>
        (parent ?? scene).children.Where(t => t.gameObject.activeSelf).SelectMany(t => Live(t).Prepend(t.gameObject)).ToList();

    public static string PathOf(GameObject g) => g.transform.parent == scene ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    internal static void Detach(Transform t)
    {
        t.parent?.children.Remove(t);
        t.parent = null;
    }

    internal static void After(float delay, Action act) => timers.Add((time + delay, frameCount, act));

    internal static void Step(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            After(routine.Current is WaitForSeconds w ? w.seconds : 0, () => Step(routine));
        }
    }

    internal static object Send(MonoBehaviour b, string name, params object[] args) =>
        b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

    static List<MonoBehaviour> Scripts(GameObject g = null) => (g == null ? Live() : new List<GameObject> { g }).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void SendAll(string name, GameObject to = null, object arg = null)
    {
        foreach (var b in Scripts(to))
        {
            Send(b, name, arg == null ? null : new[] { arg });
        }
    }

    internal static List<Collider> Colliders() => Live().SelectMany(g => g.components.OfType<Collider>()).ToList();

    static void Step()
    {
        var boxes = Colliders();
        var now = new HashSet<(Collider, Collider)>();
        foreach (var a in boxes)
        {
            foreach (var b in boxes.Where(b => b != a && Enumerable.Range(0, 3).All(k => Math.Abs(a.transform.position[k] - b.transform.position[k]) < (a.size[k] + b.size[k]) / 2)))
            {
                now.Add((a, b));
            }
        }
        // Each pair is held both ways round, so each side hears of the other.
        foreach (var (a, b) in now.Except(contacts))
        {
            var trigger = a.isTrigger || b.isTrigger;
            SendAll(trigger ? "OnTriggerEnter" : "OnCollisionEnter", a.gameObject, trigger ? b : new Collision { collider = b });
        }
        // Contacts here need no Rigidbody, unlike Unity. Leaving a trigger sends nothing, where
        // Unity sends OnTriggerExit, and no frame sends OnCollisionStay or OnTriggerStay.
        foreach (var (a, b) in contacts.Except(now).Where(p => !p.Item1.isTrigger && !p.Item2.isTrigger))
        {
            SendAll("OnCollisionExit", a.gameObject, new Collision { collider = b });
        }
        contacts = now;
    }
}

public class Object
{
    public virtual string name { get; set; }

    public static Object Instantiate(Object original)
    {
        var o = (GameObject)original;
        var c = new GameObject(o.name + "(Clone)") { tag = o.tag };
        c.SetActive(o.activeSelf);
        c.transform.localPosition = o.transform.localPosition;
        c.transform.localRotation = o.transform.localRotation;
        c.transform.localScale = o.transform.localScale;
        // Only the object's own components are copied, shallowly, and no Awake is sent to them;
        // Unity also clones the children and wakes the copied scripts.
        c.components.AddRange(o.components.Select(k => k.CopyTo(c)));
        // A clone's AudioSource plays its clip as it wakes.
        foreach (var a in c.components.OfType<AudioSource>())
        {
            a.PlayOneShot(a.clip, 1);
        }
        return c;
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var c = (GameObject)Instantiate(original);
        c.transform.position = position;
        c.transform.rotation = rotation;
        return c;
    }

    /// <summary>
    /// A component passed here fails the GameObject cast, where Unity removes just that component;
    /// a GameObject is only unhooked from the scene, with no OnDestroy sent.
    /// </summary>
    public static void Destroy(Object obj, float t) => Engine.After(t, () => Engine.Detach(((GameObject)obj).transform));
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        transform.SetParent(null);
    }

    public GameObject gameObject => this;
    public bool activeSelf { get; private set; } = true;
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour b)
        {
            Engine.Send(b, "Awake");
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string path) => Engine.Live().FirstOrDefault(g => ("/" + Engine.PathOf(g)).EndsWith("/" + path));
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // What the component puts on the screen, if anything.
    public override string ToString() => "";

    internal Component CopyTo(GameObject owner)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        return c;
    }
}

public class Behaviour : Component
{
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void Invoke(string methodName, float time) => Engine.After(time, () => Engine.Send(this, methodName));
    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
    public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
}

public class Transform : Component
{
    public Transform parent;
    public List<Transform> children = new();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion localRotation;

    public Vector3 position
    {
        // Parent scale is not applied either: world position is the plain sum of local offsets up
        // the chain, where Unity scales and rotates through each parent.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    // Rotation is kept per object: no scene here turns a parent.
    public Quaternion rotation { get => localRotation; set => localRotation = value; }

    public Vector3 forward
    {
        get
        {
            var r = rotation.eulerAngles * (MathF.PI / 180);
            return new Vector3(MathF.Sin(r.y) * MathF.Cos(r.x), -MathF.Sin(r.x), MathF.Cos(r.y) * MathF.Cos(r.x));
        }
    }

    public void SetParent(Transform p)
    {
        var world = position;
        Engine.Detach(this);
        parent = p ?? Engine.scene;
        parent?.children.Add(this);
        position = world;
    }

    public Transform FindChild(string n) => children.Find(c => c.name == n);
    public void Rotate(Vector3 eulers) => localRotation.eulerAngles += eulers;
}

public class RectTransform : Component
{
}

public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
    public bool isTrigger;
}

public class Collision
{
    public Collider collider;
    public GameObject gameObject => collider.gameObject;
}

public struct RaycastHit
{
    public Collider collider;
    public float distance;
    public Vector3 point, normal;
}

public static class Physics
{
    // The nearest box that the ray enters ahead of its origin; a zero direction divides to infinities.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
    {
        hit = new RaycastHit { distance = float.PositiveInfinity };
        foreach (var c in Engine.Colliders())
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float low = c.transform.position[i] - c.size[i] / 2, t1 = (low - origin[i]) / direction[i], t2 = (low + c.size[i] - origin[i]) / direction[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > 0 && near <= far && near < hit.distance)
            {
                var n = new float[3];
                n[axis] = -Math.Sign(direction[axis]);
                hit = new RaycastHit { collider = c, distance = near, point = origin + direction * near, normal = new Vector3(n[0], n[1], n[2]) };
            }
        }
        return hit.collider != null;
    }
}
