// Stand-in for the engine's UI (UnityEngine.UI Text, Image, GraphicRaycaster), event system
// (UnityEngine.EventSystems) and scene manager (UnityEngine.SceneManagement). The raycaster really
// hit-tests rectangles: anchoredPosition ± sizeDelta/2, offset by the parents' anchored positions.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic { public Sprite sprite; }

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject go in Engine.Objects)
            {
                RectTransform rect = go.transform as RectTransform;
                if (rect == null || go == gameObject || !IsUnder(go.transform))
                    continue;
                Vector2 center = ScreenPosition(rect);
                if (Math.Abs(eventData.position.x - center.x) <= rect.sizeDelta.x / 2 && Math.Abs(eventData.position.y - center.y) <= rect.sizeDelta.y / 2)
                    resultAppendList.Add(new RaycastResult { gameObject = go });
            }
        }

        bool IsUnder(Transform part)
        {
            return part != null && (part == transform || IsUnder(part.parent));
        }

        // A UI element's place on screen: its anchored position plus its parents'.
        public static Vector2 ScreenPosition(Transform part)
        {
            Vector2 sum = Vector2.zero;
            for (; part != null; part = part.parent)
                if (part is RectTransform)
                    sum = new Vector2(sum.x + ((RectTransform)part).anchoredPosition.x, sum.y + ((RectTransform)part).anchoredPosition.y);
            return sum;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int activeScene = -1, pending = -1;

        // Lays out the objects of scene i; the host supplies it.
        public static Action<int> Layout = i => { };

        public static Scene GetActiveScene() { return new Scene { buildIndex = activeScene }; }

        // Takes effect at the end of the frame, as in the engine.
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
    }
}
