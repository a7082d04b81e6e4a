// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer event data, the handler interfaces and
// an EventSystem whose RaycastAll is a plain screen-space-overlay UI raycast: every active, enabled Graphic
// with raycastTarget whose RectTransform rectangle (world position in screen pixels, rect scaled by
// lossyScale, rotation ignored) contains the point, unless a CanvasGroup above it does not block raycasts.
// Results come topmost first (later in the hierarchy draws on top). There is no input module: the host
// raycasts and calls the handlers itself.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public int pointerId { get; set; } = -1;
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int depth;
        public int index;
        public Vector2 screenPosition;
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        public static EventSystem current
        {
            get => s_Systems.Count > 0 ? s_Systems[0] : null;
            set
            {
                s_Systems.Remove(value);
                s_Systems.Insert(0, value);
            }
        }

        private void OnEnable()
        {
            s_Systems.Add(this);
        }

        private void OnDisable()
        {
            s_Systems.Remove(this);
        }

        // Whether a UI raycast target lies under the mouse (Input.mousePosition).
        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<KeyValuePair<List<int>, Graphic>> hits = new List<KeyValuePair<List<int>, Graphic>>();
            foreach (Graphic graphic in FindObjectsOfType<Graphic>())
            {
                if (graphic.raycastTarget && graphic.isActiveAndEnabled && Contains(graphic, eventData.position))
                    hits.Add(new KeyValuePair<List<int>, Graphic>(DrawPath(graphic.transform), graphic));
            }
            hits.Sort((a, b) => ComparePaths(b.Key, a.Key));
            for (int i = 0; i < hits.Count; i++)
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = hits[i].Value.gameObject,
                    depth = hits.Count - 1 - i,
                    index = i,
                    screenPosition = eventData.position
                });
            }
        }

        private static bool Contains(Graphic graphic, Vector2 point)
        {
            RectTransform rectTransform = graphic.rectTransform;
            if (rectTransform == null)
                return false;
            for (Transform t = graphic.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                    return false;
            }
            Vector3 origin = rectTransform.position;
            Vector3 scale = rectTransform.lossyScale;
            if (scale.x == 0f || scale.y == 0f)
                return false;
            Vector2 local = new Vector2((point.x - origin.x) / scale.x, (point.y - origin.y) / scale.y);
            return rectTransform.rect.Contains(local);
        }

        // Sibling indices from the root down: a later path is drawn later, so on top.
        private static List<int> DrawPath(Transform transform)
        {
            List<int> path = new List<int>();
            for (Transform t = transform; t.parent != null; t = t.parent)
            {
                Transform parent = t.parent;
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i) == t)
                    {
                        path.Insert(0, i);
                        break;
                    }
                }
            }
            return path;
        }

        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                    return a[i].CompareTo(b[i]);
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
