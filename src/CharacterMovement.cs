/*
 * Turns Move, Sit and Jump requests into rigidbody velocity along z and y. The Move and Sit flags
 * are cleared after every physics step, so callers must repeat them each FixedUpdate to keep
 * moving or sitting.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    public float speed = 6f;
    public float acceleration = 45f;
    public float jumpForce = 8f;

    CharacterInformation info;
    float move;
    bool moving;
    bool sitting;
    float jumpWait;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
    }

    public void Move(float direction)
    {
        move = Mathf.Clamp(direction, -1f, 1f);
        moving = true;
    }

    public void Sit()
    {
        sitting = true;
    }

    public void Jump(bool small, bool straight)
    {
        if (!info.isAlive || info.isFrozen)
        {
            return;
        }
        if (jumpWait > 0)
        {
            // A jump requested during the 0.2 second wait only sets jumpTick to 1.
            info.jumpTick = 1;
            return;
        }
        jumpWait = 0.2f;
        Vector3 v = info.mainRig.velocity;
        v.y = jumpForce * (small ? 0.6f : 1f);
        if (!straight && !info.isGrounded && info.wallNormal != Vector3.zero)
        {
            // In the air against a wall, the jump also pushes away from the wall at full speed.
            v.z = info.wallNormal.z * speed;
        }
        info.wallNormal = Vector3.zero;
        info.mainRig.velocity = v;
    }

    void FixedUpdate()
    {
        jumpWait -= Time.deltaTime;
        if (!info.isFrozen)
        {
            Vector3 v = info.mainRig.velocity;
            bool active = info.isAlive && moving && !sitting;
            // Acceleration in the air is a third of that on the ground: 15 against 45 by default.
            float acc = info.isGrounded ? acceleration : acceleration / 3f;
            // In the air with no input, horizontal speed is kept. On the ground it eases toward
            // zero.
            if (active || info.isGrounded)
            {
                v.z = Mathf.MoveTowards(v.z, active ? move * speed : 0f, acc * Time.deltaTime);
            }
            if (sitting && info.isAlive && !info.isGrounded)
            {
                // Sitting in the air forces a fall of at least jumpForce, 8 by default.
                v.y = Mathf.Min(v.y, -jumpForce);
            }
            info.mainRig.velocity = v;
        }
        moving = false;
        sitting = false;
    }
}
