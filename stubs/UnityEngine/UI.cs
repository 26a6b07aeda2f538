// Stand-in for the Unity engine's UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and
// UnityEngine.SceneManagement: events with listeners, buttons, texts, images, event triggers and
// scene loading by name or build index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A listener may add or remove listeners; the ones present at the call all run.
        public void Invoke()
        {
            foreach (var listener in listeners.ToList()) listener();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToList()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { Drag = 5, BeginDrag = 13, EndDrag = 14 }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { buildIndex = -1 };
        internal static int? pending;

        // The stand-in's own: told after each load, for the host to print.
        public static event Action<Scene> sceneLoaded;

        /// <summary>
        /// The stand-in's own: adds a scene to the build; its place gives its build index.
        /// </summary>
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        public static Scene GetActiveScene() => active;

        // The load is carried out at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            pending = index;
        }

        /// <summary>
        /// The stand-in's own: carries out a load that was asked for, unloading every object that
        /// is not kept with DontDestroyOnLoad.
        /// </summary>
        public static void LoadPending()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            foreach (var go in EngineLoop.Roots.Where(o => !o.persistent)) go.DestroyTree();
            active = new Scene { name = scenes[index].name, buildIndex = index };
            scenes[index].build();
            sceneLoaded?.Invoke(active);
        }
    }
}
