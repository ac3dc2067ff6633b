// A stand-in for the Unity engine: the host's side of it. The host registers scene builders, marks
// prefabs, sets the input and steps frames; this class calls the scripts' messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static string pendingScene;
        static int frame;
        static GameObject pressed;

        internal static double time => frame * (double)Time.deltaTime;

        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool quitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Forgets every object, timer and input state, as at a fresh start of the player.</summary>
        public static void Reset()
        {
            scene.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
            Contacts.touching.Clear();
            Input.keys.Clear();
            Array.Clear(Input.buttons);
            Input.EndFrame();
            pendingScene = null;
            pressed = null;
            quitRequested = false;
            frame = 0;
        }

        /// <summary>Makes the object and its children an asset: never updated or found, kept across loads.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.asset = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children)
                MakePrefab(child.gameObject);
            return go;
        }

        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void SetButton(int button, bool down) => Input.buttons[button] = down;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                Input.keys.Add(key);
            else
                Input.keys.Remove(key);
        }

        /// <summary>One frame: Starts, FixedUpdate, contacts, pointer, Update, coroutines, Invokes,
        /// deferred Destroy, then a pending scene load.</summary>
        public static void Step()
        {
            frame++;
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started && behaviour.gameObject.IsLive)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, where Unity runs it once for each
            // fixed timestep that has passed, which can be zero or several times in a frame.
            SendToAll("FixedUpdate");
            Contacts.Step();
            Pointer();
            SendToAll("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.gameObject.destroyed || (routine.owner.gameObject.IsLive && time + 1e-9 >= routine.wake && !Advance(routine)))
                    routines.Remove(routine);
            }
            foreach (var invoke in invokes.ToArray())
            {
                if (time + 1e-9 >= invoke.due)
                {
                    invokes.Remove(invoke);
                    if (!invoke.owner.gameObject.destroyed)
                        Send(invoke.owner, invoke.name);
                }
            }
            foreach (Object obj in destroyQueue.ToArray())
            {
                if (obj is GameObject go)
                    Remove(go);
                else if (obj is Component component && !(component is Transform))
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            destroyQueue.Clear();
            if (pendingScene != null)
                Load();
            Input.EndFrame();
        }

        static void Load()
        {
            Action build = builders[pendingScene];
            pendingScene = null;
            foreach (GameObject go in scene.ToArray())
                if (go.transform.parent == null && !go.kept)
                    Remove(go);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in scene.ToArray())
                Awake(go);
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
                Remove(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            scene.Where(g => g.IsLive).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
                if (behaviour.gameObject.IsLive && !behaviour.destroyed)
                    Send(behaviour, message);
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                Send(behaviour, message, arg);
        }

        internal static void Awake(GameObject go)
        {
            if (!go.IsLive)
                return;
            foreach (Component component in go.components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Awake(child.gameObject);
        }

        /// <summary>Finds a message by name whatever its access, in the script's own classes.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo method))
                return method;
            for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = method;
        }

        internal static void Send(Component component, string message, params object[] args)
        {
            MethodInfo method = Method(component.GetType(), message);
            if (method != null)
                Guard(() => method.Invoke(component, method.GetParameters().Length == 0 ? null : args));
        }

        /// <summary>An exception in a script is printed and the frame goes on, as in Unity.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
            }
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public double wake;
        }

        internal static void StartRoutine(MonoBehaviour owner, string name)
        {
            var routine = new Routine { owner = owner, name = name, body = (IEnumerator)Method(owner.GetType(), name).Invoke(owner, null) };
            if (Advance(routine))
                routines.Add(routine);
        }

        static bool Advance(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            // Only WaitForSeconds delays by time; any other yielded value, a nested coroutine
            // included, resumes on the next frame, where Unity waits for a yielded coroutine to
            // finish.
            routine.wake = time + (more && routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return more;
        }

        /// <summary>Instantiate: copies the object, its children and their components' fields;
        /// references to the original's own parts point at the copies.</summary>
        internal static GameObject Copy(GameObject original, Vector3 position)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            Vector3 shift = position - original.transform.position;
            foreach (var (from, to) in map)
            {
                if (to is Transform transform)
                    transform.position += shift;
                if (from is Component component)
                    for (Type t = component.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Every field is copied, private and non-serialized ones too, where
                            // Unity's Instantiate copies only serialized fields and leaves the
                            // rest as a fresh script has them.
                            object value = field.GetValue(component);
                            field.SetValue(to, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                        }
            }
            if (!building)
                Awake(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, active = original.active };
            copy.transform.position = original.transform.position;
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                var own = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(own);
                map[component] = own;
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>A press goes to the topmost UI object under the mouse that takes pointer events,
        /// else to the scripts of the object whose collider holds the mouse's world point; the
        /// release goes to the same object.</summary>
        static void Pointer()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mouse = Input.mousePosition;
                // A hit is judged only by the RectTransform's box around its position, read as
                // screen pixels, with no Canvas, raycast target or graphic involved, unlike
                // Unity's EventSystem raycast.
                pressed = Drawn(scene.Where(g => g.transform.parent == null)).LastOrDefault(g => g.IsLive
                    && g.transform is RectTransform rect && Math.Abs(mouse.x - rect.position.x) <= rect.sizeDelta.x / 2
                    && Math.Abs(mouse.y - rect.position.y) <= rect.sizeDelta.y / 2 && g.GetComponent<IPointerDownHandler>() != null);
                if (pressed != null)
                {
                    foreach (IPointerDownHandler handler in pressed.GetComponents<IPointerDownHandler>())
                        Guard(() => handler.OnPointerDown(new PointerEventData()));
                    // Returning here stops OnMouseDown when the press lands on UI; Unity's
                    // OnMouseDown takes no notice of UI over the collider.
                    return;
                }
                Vector2 world = Camera.main.ScreenToWorldPoint(mouse);
                // Among colliders under the point, the last object in scene order wins, not the
                // one nearest the camera as in Unity.
                pressed = scene.LastOrDefault(g => g.IsLive && g.GetComponents<Collider2D>().Any(c => Contacts.Holds(c, world))
                    && g.components.Any(c => c is MonoBehaviour && Method(c.GetType(), "OnMouseDown") != null));
                if (pressed != null)
                    SendToObject(pressed, "OnMouseDown", null);
            }
            else if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                foreach (IPointerUpHandler handler in pressed.GetComponents<IPointerUpHandler>())
                    Guard(() => handler.OnPointerUp(new PointerEventData()));
                if (pressed.GetComponent<IPointerDownHandler>() == null)
                    SendToObject(pressed, "OnMouseUp", null);
                pressed = null;
            }
        }

        /// <summary>The objects in drawing order: parents before children, siblings in order.</summary>
        static IEnumerable<GameObject> Drawn(IEnumerable<GameObject> siblings) =>
            siblings.SelectMany(g => Drawn(g.transform.children.Select(c => c.gameObject)).Prepend(g));
    }
}
