/*
 * A base panel that shows and hides by toggling its whole GameObject.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
