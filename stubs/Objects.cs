// Stand-in for the Unity engine: game objects and the components the scripts and scenes use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        // Like Unity, a new object belongs to the scene being built or played.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // As in Unity, a new parent keeps the child where it stands in the world.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Scripts: the engine calls their Start, FixedUpdate, Update, LateUpdate and OnTriggerEnter2D by name.
    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float spotAngle = 30;
    }

    // There is no sound device: playing is only a state.
    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Canvas : Behaviour
    {
    }

    public enum RigidbodyConstraints2D
    {
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();

        // Orthographic and without rotation: the screen's centre is the camera's x, y, and its height spans
        // twice orthographicSize.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 camera = transform.position;
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return new Vector3(camera.x + (screen.x - Screen.width / 2f) * unitsPerPixel,
                camera.y + (screen.y - Screen.height / 2f) * unitsPerPixel, camera.z + screen.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Video
{
    // There is no video: the scene sets the clip's length in seconds.
    public class VideoPlayer : Behaviour
    {
        public double length;
    }
}
