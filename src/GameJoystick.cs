/*
 * A floating on-screen stick: the first press inside the background places both the knob and its
 * base at the touch point, later drags move only the knob, held within radius of the base, and
 * release hides both and recenters the knob. Value turns the knob's offset from the base into a
 * vector scaled by 1/radius, so its length stays at most 1, and it reads zero whenever no press is
 * active. OnPointerDown reuses OnDrag, and enabling or disabling resets both images to fully
 * transparent and to the origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image joyBackground;
    public Image joyButton;
    public Image joyBase;
    public float radius;

    private bool isButtonDown = false;

    Vector2 RawValue { get { return (Vector2)joyButton.transform.localPosition - (Vector2)joyBase.transform.localPosition; } }

    public Vector2 Value
    {
        get
        {
            if (isButtonDown == false)
                return Vector2.zero;

            // Example: radius 100 and the knob at (60, -80) from the base give (0.6, -0.8).
            Vector2 rs = RawValue;
            rs.x *= (1f / radius);
            rs.y *= (1f / radius);
            return rs;
        }
    }

    private void Start()
    {
        // The knob is kept out of raycasts, so pointer events pass to what lies beneath it.
        joyButton.raycastTarget = false;
    }

    private void OnEnable()
    {
        joyButton.color = new Color32(255, 255, 255, 0);
        joyBase.color = new Color32(255, 255, 255, 0);
        joyButton.transform.localPosition = Vector2.zero;
        joyBase.transform.localPosition = Vector2.zero;
    }

    private void OnDisable()
    {
        isButtonDown = false;
        joyButton.color = new Color32(255, 255, 255, 0);
        joyBase.color = new Color32(255, 255, 255, 0);
        joyButton.transform.localPosition = Vector2.zero;
        joyBase.transform.localPosition = Vector2.zero;
    }

    //Drag the joyBtn
    public void OnDrag(PointerEventData eventData)
    {
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform,
            eventData.position,
            eventData.pressEventCamera,
            out Vector2 localPos))
        {
            // First event of a press: the knob and base both jump to the touch, the base at alpha
            // 60.
            if (isButtonDown == false)
            {
                joyButton.color = new Color32(255, 255, 255, 255);
                joyButton.transform.localPosition = localPos;

                joyBase.color = new Color32(255, 255, 255, 60);
                joyBase.transform.localPosition = localPos;
                isButtonDown = true;
            }
            else
            {
                Vector2 offset = localPos - (Vector2)joyBase.transform.localPosition;
                // A point 150 units away with radius 100 is pulled back along the same direction
                // to exactly 100 units from the base.
                if (offset.magnitude >= radius)
                {
                    localPos = (Vector2)joyBase.transform.localPosition + offset.normalized * radius;
                }

                joyButton.transform.localPosition = localPos;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The reset runs only when the release point maps into the background's plane; the base
        // keeps its position and is only made invisible.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(joyBackground.rectTransform,
            eventData.position,
            eventData.pressEventCamera,
            out Vector2 localPos))
        {
            isButtonDown = false;
            joyButton.transform.localPosition = Vector3.zero;

            joyButton.color = new Color32(255, 255, 255, 0);
            joyBase.color = new Color32(255, 255, 255, 0);
        }
    }
}
