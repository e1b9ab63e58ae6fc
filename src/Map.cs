/*
 * A level layout with spawn points and a tween. Its colliders, inactive ones included, are
 * switched off before the tween moves it and back on afterwards.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    public int id;
    public int backgroundID;
    public Transform[] spawnPosition;
    public TweenPosition tweener;

    public void PrepareToTween()
    {
        SetPhysics(false);
    }

    public void DoneTween()
    {
        SetPhysics(true);
    }

    void SetPhysics(bool on)
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = on;
        }
    }
}
