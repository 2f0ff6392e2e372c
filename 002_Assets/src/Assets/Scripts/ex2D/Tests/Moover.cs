/*
 * Drags a target Transform vertically with the mouse and lets it coast after release, keeping its
 * y between 40 and 716. ExecuteInEditMode makes Update run in the editor as well.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Moover : MonoBehaviour
{
    public float Deceleration = 150f;

    [SerializeField]
    Transform target;

    bool isScrolling;
    float time;
    float speed;
    float distance;
    Vector3 lastMousePos = Vector3.zero;
    Vector3 touchDelta = new Vector3(0, 0, 0);

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            isScrolling = true;
            lastMousePos = Input.mousePosition;
            touchDelta = Vector3.zero;
            time = Time.time;
            distance = 0;
            // A new press cancels any coasting still running from the last release.
            StopCoroutine("ScrollEnd");
        }

        if (Input.GetMouseButtonUp(0))
        {
            isScrolling = false;
            touchDelta = Vector3.zero;
            lastMousePos = Vector3.zero;
            // time now holds how long the button was held, and distance holds the summed vertical
            // drag.
            time = Time.time - time;
            // The launch speed is the average drag speed; e.g. 200 units in 0.5 s gives 400 per
            // second, and a zero hold time gives 0.
            StartCoroutine("ScrollEnd", CalcSpeed(time, distance));
        }

        var currentMousePosition = Input.mousePosition;

        if (isScrolling)
        {
            touchDelta = currentMousePosition - lastMousePos;
            lastMousePos = currentMousePosition;
            distance += touchDelta.y;
        }

        Vector3 targetPos = target.transform.position;

        // A step that would leave the 40 to 716 range is dropped whole, not clamped, so the target
        // stops short of the bound.
        if ((targetPos.y + touchDelta.y) > 716 || (targetPos.y + touchDelta.y) < 40)
            return;

        target.transform.position += new Vector3(0, touchDelta.y, 0);
    }


    float CalcSpeed(float time, float distance)
    {
        return time > 0 ? distance / time : 0;
    }

    /// <summary>
    /// Coasts for at most one second, cutting speed by Deceleration per second; e.g. starting at
    /// 400 with 150 it is at 250 after a second. It ends early at either bound.
    /// </summary>
    IEnumerator ScrollEnd(float speed)
    {
        print(speed);
        float t = 1;

        while (t > 0)
        {
            Vector3 targetPos = target.transform.position;
            speed = Mathf.MoveTowards(speed, 0, Deceleration * Time.deltaTime);

            if ((targetPos.y + speed * Time.deltaTime) > 716 || (targetPos.y + speed * Time.deltaTime) < 40)
                yield break;
            t -= Time.deltaTime;
            targetPos.y += speed * Time.deltaTime;
            target.transform.position = targetPos;
            yield return null;
        }
    }
}
