/*
 * Moves the object along x with the left and right keys, accelerating toward MaxSpeed either way
 * and braking to rest when neither key is held.
 */
using UnityEngine;

public class example : MonoBehaviour
{
    public float Speed;

    public float MaxSpeed = 10f;
    public float Acceleration = 10f;
    public float Deceleration = 10f;

    void Update()
    {
        if (Input.GetKey("left") && (Speed > -MaxSpeed))
        {
            Speed = Speed - Acceleration * Time.deltaTime;
        }
        else if (Input.GetKey("right") && (Speed < MaxSpeed))
        {
            Speed = Speed + Acceleration * Time.deltaTime;
        }
        else
        {
            // A speed smaller than one frame's braking snaps to zero so it cannot flip sign; e.g.
            // Deceleration 10 at 0.02 s per frame brakes 0.2, so 0.15 becomes 0.
            if (Speed > Deceleration * Time.deltaTime)
                Speed = Speed - Deceleration * Time.deltaTime;
            else if (Speed < -Deceleration * Time.deltaTime)
                Speed = Speed + Deceleration * Time.deltaTime;
            else
                Speed = 0;
        }

        Vector3 pos = transform.position;
        pos.x += Speed * Time.deltaTime;
        transform.position = pos;
    }
}
