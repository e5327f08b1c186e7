// Stand-in for Unity's engine (not Unity's code): UI, events, pointer events, scenes, assertions and the
// camera's image effects. Nothing is drawn: each keeps the values that the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>
        /// Nothing here clicks a button, so onClick runs only when a script calls Invoke, and
        /// interactable is never checked, unlike Unity.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// This is a plain field, so setting it raises no onValueChanged (which this stub lacks),
        /// whereas Unity's isOn setter notifies listeners.
        /// </summary>
        public bool isOn;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "SampleScene";
        static string pending;

        /// <summary>Raised when a scene has loaded: the host builds its objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { pending = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }

        internal static string TakePending()
        {
            string name = pending;
            pending = null;
            return name;
        }

        internal static void Loaded(string sceneName)
        {
            active = sceneName;
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Clear(string sceneName)
        {
            active = sceneName;
            pending = null;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            // This throws a plain Exception rather than Unity's AssertionException.
            if (!condition) throw new Exception("Assertion failed");
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour { public float blurSize = 1f; }
    public class MotionBlur : UnityEngine.MonoBehaviour { public float blurAmount = 0.8f; }
    public class BloomOptimized : UnityEngine.MonoBehaviour { public float intensity = 0.75f; }
    public class NoiseAndScratches : UnityEngine.MonoBehaviour { public float grainIntensityMax = 1f; }
}
