/*
 * Each time it is enabled, picks one of four directions at random and moves the object that way at
 * speed units per second. It hands the object to Spawner.Destroy two seconds after enabling.
 */
using UnityEngine;
using System;

public class Mover : MonoBehaviour
{
    [SerializeField]
    private float speed;

    private Transform appleTranf;

    private Vector3 vectorDirection;

    private float startTime;

    void OnEnable()
    {
        startTime = Time.time;
        appleTranf = transform;
        // The int overload of Range excludes its upper bound, so the result is 0 to 3 and the
        // default case is not reached.
        int direction = UnityEngine.Random.Range(0, 4);
        switch (direction)
        {
            case 0:
                vectorDirection = Vector3.up;
                break;
            case 1:
                vectorDirection = Vector3.left;
                break;
            case 2:
                vectorDirection = Vector3.right;
                break;
            case 3:
                vectorDirection = Vector3.down;
                break;
            default:
                vectorDirection = Vector3.up;
                break;
        }
    }

    void Update()
    {
        appleTranf.position += vectorDirection * speed * Time.deltaTime;

        if (Time.time > startTime + 2)
        {
            Spawner.Destroy(gameObject);
        }
    }
}
