// Engine stand-in: the UI components the game's scripts use, and the event behind a button.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public Color color = Color.black;
        public TextAnchor alignment;
    }

    public class Image : MonoBehaviour
    {
        public enum Type
        {
            Simple,
            Sliced
        }

        public Sprite sprite;
        public Color color = Color.white;
        public Type type;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap
        }

        public Transition transition;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners can only be added in this stub; Unity's UnityEvent can also remove them.
    /// </summary>
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
