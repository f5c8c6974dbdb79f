// Stand-in for the Unity engine's API: the UI components and button events that the scenes use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public class UnityEvent {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action listener) => listeners.Add(listener);
        public void Invoke() => listeners.ForEach(listener => listener());
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }

    public class Button : Behaviour {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
