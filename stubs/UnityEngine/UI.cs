// Stand-in for Unity's UI and events (UnityEngine.UI Text, RawImage, Scrollbar, Button;
// UnityEngine.Events UnityAction, UnityEvent): plain components holding what the game sets, and
// button listeners that belong to one button and run on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class Scrollbar : Behaviour
    {
        public float size;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        readonly UnityEvent clicked = new UnityEvent();

        public UnityEvent onClick { get { return clicked; } }
    }
}
