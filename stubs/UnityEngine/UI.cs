// Stand-in for Unity's UI, events, event system and scene manager: the look-and-feel components keep their
// values (colour, sprite, text) for the game and the host to read; Button.onClick fires through the host's taps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Clone(Dictionary<object, object> map);
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<Persistent> persistent = new List<Persistent>();

        class Persistent
        {
            public GameObject owner;
            public string type;
            public string method;
        }

        public void AddListener(UnityAction call) { listeners.Add(call); }

        // a call wired in the view, as the inspector would: the first script of that class on the object or its parents
        internal void AddPersistent(GameObject owner, string type, string method)
        {
            persistent.Add(new Persistent { owner = owner, type = type, method = method });
        }

        public void Invoke()
        {
            foreach (Persistent p in persistent)
            {
                MonoBehaviour target = null;
                for (Transform t = p.owner.transform; t != null && target == null; t = t.parent)
                    target = t.gameObject.components.OfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == p.type);
                if (target == null) { Engine.Log("error no " + p.type + " for " + p.owner.name); continue; }
                MethodInfo m = target.GetType().GetMethod(p.method);
                // A method that takes parameters is given the owner's Button as its one argument,
                // where Unity would pass the argument set on the persistent call.
                Engine.Guard(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { p.owner.GetComponent<UI.Button>() }));
            }
            foreach (UnityAction a in listeners.ToArray()) Engine.Guard(() => a());
        }

        internal override UnityEventBase Clone(Dictionary<object, object> map)
        {
            UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (Persistent p in persistent)
                e.persistent.Add(new Persistent { owner = map.ContainsKey(p.owner) ? (GameObject)map[p.owner] : p.owner, type = p.type, method = p.method });
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene, buildIndex = Array.IndexOf(Engine.BuildSettings(), Engine.activeScene) };
        }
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
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScreenMatchMode screenMatchMode;
    }
}
