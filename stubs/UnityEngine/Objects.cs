// Engine stand-in: the scene's objects, their components and 2D transforms, and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Any Object that is not a GameObject, such as a Component, fails the cast here and
        /// throws, unlike Unity, which clones the component's GameObject and returns the matching
        /// component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Engine.instantiate((GameObject)original);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.root.kept = true;
        }

        /// <summary>
        /// Only the first T on each GameObject is collected, unlike Unity, which returns every T on
        /// every active object.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.objects)
            {
                T component = gameObject.GetComponent<T>();
                if (component != null && gameObject.activeInHierarchy)
                    found.Add(component);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool asset;

        /// <summary>
        /// Of the types passed in, only RectTransform is looked at, to choose the transform; unlike
        /// Unity, none of them is added as a component.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            asset = Engine.buildingPrefab;
            if (!asset)
                Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal GameObject root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.root; }
        }

        public void SetActive(bool value)
        {
            active = value;
            Engine.wake(this);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)component;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            attach(component);
            Engine.wake(this);
            return component;
        }

        internal void attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                    return gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length == 0 ? null : found[0];
        }

        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A 2D transform: a position and a z angle, both relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal float angle;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        /// <summary>
        /// The local position is kept, so the world position moves, unlike Unity's SetParent, which
        /// keeps the world position by default.
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            return children.Find(c => c.gameObject.name == name);
        }

        public Quaternion localRotation
        {
            get
            {
                float half = angle * Mathf.Deg2Rad / 2;
                return new Quaternion(0, 0, Mathf.Sin(half), Mathf.Cos(half));
            }
            // Only z and w are read, so any x or y rotation is dropped, unlike Unity's full 3D
            // rotation.
            set { angle = 2 * Mathf.Atan2(value.z, value.w) * Mathf.Rad2Deg; }
        }

        internal float worldAngle
        {
            get { return parentTransform == null ? angle : parentTransform.worldAngle + angle; }
            set { angle = parentTransform == null ? value : value - parentTransform.worldAngle; }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                    return localPosition;
                Vector3 origin = parentTransform.position;
                Vector2 turned = turn(localPosition, parentTransform.worldAngle);
                return new Vector3(origin.x + turned.x, origin.y + turned.y, origin.z + localPosition.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 origin = parentTransform.position;
                Vector2 turned = turn(new Vector2(value.x - origin.x, value.y - origin.y), -parentTransform.worldAngle);
                localPosition = new Vector3(turned.x, turned.y, value.z - origin.z);
            }
        }

        private static Vector2 turn(Vector2 point, float degrees)
        {
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector2(cos * point.x - sin * point.y, sin * point.x + cos * point.y);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Bottom left, top left, top right, bottom right of sizeDelta around the position.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 centre = position;
            float halfWidth = sizeDelta.x / 2;
            float halfHeight = sizeDelta.y / 2;
            corners[0] = new Vector3(centre.x - halfWidth, centre.y - halfHeight, centre.z);
            corners[1] = new Vector3(centre.x - halfWidth, centre.y + halfHeight, centre.z);
            corners[2] = new Vector3(centre.x + halfWidth, centre.y + halfHeight, centre.z);
            corners[3] = new Vector3(centre.x + halfWidth, centre.y - halfHeight, centre.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored, unlike Unity, which projects the point through a given camera.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }

    public class Camera : Component
    {
    }

    public class MonoBehaviour : Component
    {
        public bool useGUILayout = true;

        /// <summary>
        /// Nothing is returned here, unlike Unity, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.startRoutine(this, routine, false);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.startRoutine(this, Engine.invokeLater(this, methodName, time), true);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
