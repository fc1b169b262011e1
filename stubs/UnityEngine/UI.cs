// Stand-in for the Unity engine's UI packages (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Persistent listeners (target, method, argument) set by the host, then runtime ones.</summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        [SerializeField] List<PersistentCall> _persistent = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> _runtime = new List<UnityAction>();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            _persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        public int GetPersistentEventCount() { return _persistent.Count; }
        public Object GetPersistentTarget(int index) { return _persistent[index].target; }
        public void AddListener(UnityAction call) { (_runtime = _runtime ?? new List<UnityAction>()).Add(call); }

        public void Invoke()
        {
            foreach (PersistentCall call in _persistent.ToArray())
                if (call.target != null) Engine.Send(call.target, call.method, new[] { call.argument });
            foreach (UnityAction action in (_runtime ?? new List<UnityAction>()).ToArray())
            {
                try { action(); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The pointer is never over UI here.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public float crossFadeAlpha = 1;

        /// <summary>
        /// Sets the alpha at once and ignores duration and ignoreTimeScale, unlike Unity, where
        /// CrossFadeAlpha fades the alpha over the given duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>What a click does: nothing unless active, enabled and interactable.</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }
}
