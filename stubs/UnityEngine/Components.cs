// Engine stand-in: the components the game's scripts use for physics, sprites and sound, and the
// assets behind them. Nothing is drawn and nothing is heard.
namespace UnityEngine
{
    /// <summary>
    /// Its position and rotation (degrees) are those of its own transform in the world.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.worldAngle; }
            set { transform.worldAngle = value; }
        }
    }

    public class Collider2D : Component
    {
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float time;
        public float volume = 1;

        /// <summary>
        /// There is no sound to play.
        /// </summary>
        public void Play()
        {
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    /// <summary>
    /// Immediate-mode GUI: labels are kept for the frame, textures are not drawn.
    /// </summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static GUISkin skin;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text)
        {
            Engine.drawnLabels.Add(text);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize;
    }
}
