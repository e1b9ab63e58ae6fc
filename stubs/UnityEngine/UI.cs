// Stands in for Unity's UI kit (UnityEngine.UI) and RectTransform: images keep their values, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        RectTransform rect;
        public RectTransform rectTransform => rect ? rect : (rect = GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>());
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Vector3 localPosition { get => transform.localPosition; set => transform.localPosition = value; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Subtracts the rect's world position and ignores the camera, unlike Unity, which
            // projects the point through the camera onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.transform.position;
            return true;
        }
    }
}
