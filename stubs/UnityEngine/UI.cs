// Stand-in for the Unity engine's UI (written for this project, not Unity's code): Text, Image and
// Button keep what is set on them and draw nothing; a Button's onClick runs its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> _listeners = new List<Action>();

            public void AddListener(Action call)
            {
                _listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in _listeners.ToArray())
                {
                    call();
                }
            }
        }
    }
}
