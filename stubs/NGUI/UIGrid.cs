// Stands in for NGUI's layout (UIGrid, UIScrollView, UICenterOnChild): a grid stacks its active children in a column; there is no scrolling.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    public void Reposition()
    {
        int row = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) t.localPosition = new Vector3(0f, -row++ * cellHeight, 0f);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    void OnEnable()
    {
        if (centeredObject && centeredObject.transform.parent == transform) return;
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).gameObject.activeSelf) { CenterOn(transform.GetChild(i)); return; }
    }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}
