// Stand-in for Unity's UI, EventSystems and TextMeshPro packages: state only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The stub ignores cam, pivot and rotation and always returns true; Unity projects the
        /// point through the camera and returns false if the rectangle's plane is missed.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.transform.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
