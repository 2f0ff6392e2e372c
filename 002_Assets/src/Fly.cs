/*
 * Moves the object in timed straight hops. On enable it flies to a random start point. After each
 * hop, Update starts another toward a random point within twice the radius of the origin. Die
 * sends it far away and then removes it through Spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fly : MonoBehaviour
{
    [SerializeField]
    private Vector2 start;
    [SerializeField]
    private float radius = Screen.width;

    private bool isMove;

    void OnEnable()
    {
        isMove = true;
        // Integer Random.Range excludes the maximum, so x is -30 to 49 and y is 100 to 199.
        start = new Vector2(Random.Range(-30, 50), Random.Range(100, 200));
        StartCoroutine(Move(transform.position, start, false));
    }

    void Update()
    {
        if (isMove) return;

        Vector2 randomPos = Random.insideUnitCircle;

        StartCoroutine(Move(transform.position, randomPos * radius * 2, false));
    }

    IEnumerator Move(Vector2 startPos, Vector2 endPos, bool die)
    {
        isMove = true;

        float t = 0;
        float speed = Random.Range(1f, 2f);

        while (t != 1)
        {
            transform.position = Vector2.Lerp(startPos, endPos, t);

            t += Time.deltaTime * speed;

            // Clamping lets t reach exactly 1, which ends the loop; at 1 to 2 units per second a
            // hop lasts 0.5 to 1 second.
            t = Mathf.Clamp01(t);

            yield return null;
        }

        if (die)
        {
            Spawner.Destroy(gameObject);
        }

        isMove = false;
    }

    void Die()
    {
        transform.parent = null;
        StopAllCoroutines();
        StartCoroutine(Move(transform.position, Random.insideUnitCircle * 1000 + start, true));
    }
}
