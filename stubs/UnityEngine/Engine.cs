// Engine stand-in: the frame loop, scene loading and prefabs, and the calls the host drives it with.
// No renderer and no physics engine: it keeps the objects, sends their messages frame by frame and
// does the little 2D work the game needs (moving bodies, circle triggers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool buildingPrefab;
        internal static string pendingLoad;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        internal static List<string> drawnLabels = new List<string>();

        private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static int building;
        private static float fixedTime;
        private static List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool invoke;
            public int frame;
            public float resumeAt;
        }

        public static void registerScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// The objects that build makes are an asset: no scene holds them and none of their
        /// components comes alive, until Instantiate copies them.
        /// </summary>
        public static void registerPrefab(string name, Func<GameObject> build)
        {
            building++;
            buildingPrefab = true;
            try
            {
                prefabs[name] = build();
            }
            finally
            {
                building--;
                buildingPrefab = false;
            }
        }

        public static void holdKey(KeyCode key, bool held)
        {
            if (held)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        public static void setTouches(params Touch[] current)
        {
            touches = current;
        }

        public static string[] labels
        {
            get { return drawnLabels.ToArray(); }
        }

        public static void frame(float seconds)
        {
            startNew();
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                send("FixedUpdate");
                step(Time.fixedDeltaTime);
            }
            // No LateUpdate is sent here, unlike Unity, which calls it after Update every frame.
            send("Update");
            resumeRoutines();
            drawnLabels.Clear();
            send("OnGUI");
            if (pendingLoad != null)
                load(pendingLoad);
        }

        public static void reset()
        {
            objects.Clear();
            routines.Clear();
            touching.Clear();
            keys.Clear();
            touches = new Touch[0];
            drawnLabels.Clear();
            pendingLoad = null;
            fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.fixedDeltaTime = 0.02f;
            Time.timeScale = 1;
            PlayerPrefs.values.Clear();
            Application.targetFrameRate = -1;
            Application.loadedLevelName = null;
            AudioListener.pause = false;
            GUI.color = Color.white;
            GUI.depth = 0;
            GUI.skin = null;
            Random.generator = new System.Random(0);
        }

        private static void load(string name)
        {
            pendingLoad = null;
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.Log("error: no scene named " + name);
                return;
            }
            objects.RemoveAll(g => !g.root.kept);
            routines.RemoveAll(r => !r.owner.gameObject.root.kept);
            touching.Clear();
            Application.loadedLevelName = name;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject gameObject in objects.ToArray())
                wake(gameObject);
            drawnLabels.Clear();
            startNew();
        }

        /// <summary>
        /// Awake for each component of an active object, and its children, that has not had it yet.
        /// </summary>
        internal static void wake(GameObject gameObject)
        {
            if (building > 0 || gameObject.asset || !gameObject.activeInHierarchy)
                return;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    call(component, "Awake");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                wake(child.gameObject);
        }

        private static void startNew()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour behaviour in behaviours())
                {
                    if (behaviour.awoken && !behaviour.started && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.started = true;
                        started = true;
                        call(behaviour, "Start");
                    }
                }
            }
        }

        private static List<MonoBehaviour> behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour)
                        found.Add((MonoBehaviour)component);
                }
            }
            return found;
        }

        private static void send(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                    call(behaviour, message);
            }
        }

        private static void call(Component component, string message, params object[] arguments)
        {
            MethodInfo method = find(component.GetType(), message);
            if (method == null)
                return;
            try
            {
                method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log("exception in " + component.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        private static MethodInfo find(Type type, string message)
        {
            MethodInfo method;
            if (!messages.TryGetValue((type, message), out method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            return method;
        }

        /// <summary>
        /// One physics step: bodies move, then each pair of colliders that has just begun to
        /// overlap is told on both sides.
        /// </summary>
        private static void step(float seconds)
        {
            List<CircleCollider2D> colliders = new List<CircleCollider2D>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    Vector2 position = body.position;
                    // Bodies only drift at their velocity, with no gravity and no collision
                    // response. In Unity, a dynamic Rigidbody2D falls under gravity by default and
                    // is pushed apart from what it hits.
                    body.position = new Vector2(position.x + body.velocity.x * seconds, position.y + body.velocity.y * seconds);
                    body.rotation += body.angularVelocity * seconds;
                }
                // Only the first CircleCollider2D of each object takes part, while Unity tests
                // every collider of any shape.
                CircleCollider2D collider = gameObject.GetComponent<CircleCollider2D>();
                if (collider != null)
                    colliders.Add(collider);
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i];
                    CircleCollider2D b = colliders[j];
                    Rigidbody2D body = a.attachedRigidbody;
                    if (body != null && body == b.attachedRigidbody)
                        continue;
                    Vector3 pa = a.transform.position;
                    Vector3 pb = b.transform.position;
                    float dx = pa.x - pb.x;
                    float dy = pa.y - pb.y;
                    // Any overlapping pair counts here. Unity sends OnTriggerEnter2D only when one
                    // of the pair is a trigger, and it also sends OnTriggerStay2D and
                    // OnTriggerExit2D; here a pair that stays overlapped gets nothing more.
                    if (Mathf.Sqrt(dx * dx + dy * dy) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                        entered.Add((a, b));
                }
            }
            touching = now;

            foreach ((Collider2D a, Collider2D b) in entered)
            {
                trigger(a, b);
                trigger(b, a);
            }
        }

        private static void trigger(Collider2D collider, Collider2D other)
        {
            if (!collider.gameObject.activeInHierarchy)
                return;
            foreach (Component component in collider.gameObject.components.ToArray())
            {
                if (component is MonoBehaviour)
                    call(component, "OnTriggerEnter2D", other);
            }
        }

        internal static void startRoutine(MonoBehaviour owner, IEnumerator body, bool invoke)
        {
            Routine routine = new Routine { owner = owner, body = body, invoke = invoke };
            if (advance(routine))
                routines.Add(routine);
        }

        internal static IEnumerator invokeLater(MonoBehaviour owner, string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            call(owner, methodName);
        }

        /// <summary>
        /// Runs the routine to its next yield; false once it has ended.
        /// </summary>
        private static bool advance(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.Log("exception in a coroutine of " + routine.owner.GetType().Name + ": " + e);
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.frame = Time.frameCount;
            // Any yield other than WaitForSeconds waits one frame, so a yielded coroutine resumes
            // its caller on the next frame. Unity instead waits for a yielded coroutine to end.
            routine.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
            return true;
        }

        /// <summary>
        /// Coroutines stop with their object's deactivation; Invokes run all the same.
        /// </summary>
        private static void resumeRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.invoke && !routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame < Time.frameCount && Time.time >= routine.resumeAt && !advance(routine))
                    routines.Remove(routine);
            }
        }

        internal static GameObject instantiate(GameObject original)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = copyTree(original, null, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    copyFields((Component)pair.Key, (Component)pair.Value, copies);
            }
            wake(copy);
            return copy;
        }

        private static GameObject copyTree(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.angle = original.transform.angle;
            if (original.transform is RectTransform)
                ((RectTransform)copy.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
            copy.transform.SetParent(parent);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;
                Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.attach(copied);
                copies[component] = copied;
            }
            foreach (Transform child in original.transform.children)
                copyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        /// <summary>
        /// Copies the fields a script declares; those that point into the original point into the
        /// copy.
        /// </summary>
        private static void copyFields(Component original, Component copy, Dictionary<object, object> copies)
        {
            for (Type type = original.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields and leaves the rest as a fresh
                // instance has them.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(original);
                    object copied;
                    if (value != null && copies.TryGetValue(value, out copied))
                        value = copied;
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
