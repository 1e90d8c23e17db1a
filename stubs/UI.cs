// Stand-in for the Unity engine (a host program that this machine lacks), not Unity's code: the UI
// parts and the analytics call that the game's scripts use. Nothing is drawn or sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Analytics
{
    // Logs the event instead of sending it.
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(pair => pair.Key + " = " + pair.Value)));
        }
    }
}
