// Stand-in for the Unity engine's immediate-mode GUI (GUILayout labels are kept per frame in
// EngineLoop.GuiLabels), its UI components and UnityEvents. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { EngineLoop.GuiLabels.Add(text); }
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        string value = "";
        /// <summary>Shows the field's text once it is set.</summary>
        public Text textComponent;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get => value;
            set { this.value = value; if (textComponent != null) textComponent.text = value; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Invoke calls each listener; an exception is logged, as the engine does for a click.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var call in calls.ToArray()) { try { call(); } catch (Exception e) { EngineLoop.Log(e); } } }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) { try { call(arg0); } catch (Exception e) { EngineLoop.Log(e); } } }
    }
}
