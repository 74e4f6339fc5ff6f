// Stand-in for Unity's events and UI components (UnityEngine.Events, UnityEngine.UI), written
// for this project: listeners added at run time, and persistent ones set up by the scene builders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        /// <summary>A listener set up in the scene: a method of a target, with fixed arguments or none.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) { persistent.Add((target, method, args)); }

        /// <summary>A copy for Instantiate: persistent listeners follow their target to the copy; run-time ones are not copied.</summary>
        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => { Object t; return (map.TryGetValue(p.target, out t) ? t : p.target, p.method, p.args); }).ToList();
            return copy;
        }

        protected void InvokePersistent()
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target != null) { Host.Call(p.target, p.method, p.args); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in calls.ToList()) { call(); }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in calls.ToList()) { call(arg0); }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Setting the value fires onValueChanged when it changes.</summary>
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set { if (value != current) { current = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
