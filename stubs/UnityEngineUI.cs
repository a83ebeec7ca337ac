// Stand-in for Unity's UI package (UnityEngine.UI) and its events (UnityEngine.Events): images keep
// their colour and sprite, buttons keep their onClick calls. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public Sprite overrideSprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T argument);

    /// <summary>
    /// Persistent calls are the ones a scene or prefab holds, each with its target and an optional
    /// argument; listeners are added at run time. Invoke runs the persistent calls first.
    /// </summary>
    public class UnityEvent
    {
        List<(Object target, MethodInfo method, object[] arguments)> persistentCalls = new List<(Object, MethodInfo, object[])>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void AddPersistentListener(UnityAction call)
        {
            persistentCalls.Add(((Object)call.Target, call.Method, new object[0]));
        }

        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            persistentCalls.Add(((Object)call.Target, call.Method, new object[] { argument }));
        }

        public void Invoke()
        {
            foreach (var call in persistentCalls)
            {
                call.method.Invoke(call.target, call.arguments);
            }
            listeners.ToList().ForEach(listener => listener());
        }

        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            copy.persistentCalls = persistentCalls.Select(c => ((Object)Engine.Remap(c.target, map), c.method, c.arguments.Select(a => Engine.Remap(a, map)).ToArray())).ToList();
            return copy;
        }
    }
}
