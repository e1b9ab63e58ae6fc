/*
 * Each frame, draws a LineRenderer through the given transforms, copying each one's world y and z
 * but forcing x to 0. Start sizes the line to the transform count and runs one update right away,
 * so the line is placed before the first frame.
 */
using UnityEngine;

public class PartRenderer : MonoBehaviour
{

    public Transform[] transforms;
    LineRenderer line;
    Material startMat;
    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.positionCount = transforms.Length;
        startMat = line.sharedMaterial;
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < transforms.Length; i++)
        {
            line.SetPosition(i, new Vector3(0, transforms[i].position.y, transforms[i].position.z));
        }
        line.enabled = true;
    }
}
