/*
 * Makes two eye sprites blink at random intervals: Start2 waits 0.5 to 3 seconds between tries and
 * starts cor_EyeBlink only while no blink runs, and each blink cross-fades the sprites closed,
 * then open, over 0.1 seconds each.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour
{
    [SerializeField]
    private exSprite _frameClosed;
    [SerializeField]
    private exSprite _frameOpened;

    private bool _isBlinking;


    IEnumerator Start2()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 3f));

            if (!_isBlinking)
            {
                StartCoroutine("cor_EyeBlink");
            }
        }
    }

    void OnEnable()
    {
        StopCoroutine("Start2");
        // Deactivating the object stops a running blink midway, so without this reset the flag
        // would stay true and block every later blink.
        _isBlinking = false;

        StartCoroutine("Start2");
    }

    IEnumerator cor_EyeBlink()
    {
        _isBlinking = true;

        float duration = 0.1f;
        float currentTime = 0f;
        float i = 0f;

        Color whiteA = Color.white;
        whiteA.a = 0f;

        while (i <= 1f)
        {
            _frameOpened.color = Color.Lerp(Color.white, whiteA, i);
            _frameClosed.color = Color.Lerp(whiteA, Color.white, i);

            currentTime += Time.deltaTime;
            // At 60 frames per second i rises about 0.17 per frame, so each fade ends after about
            // seven frames.
            i = currentTime / duration;

            yield return null;
        }

        _frameOpened.color = whiteA;
        _frameClosed.color = Color.white;

        i = currentTime = 0f;

        while (i <= 1f)
        {
            _frameOpened.color = Color.Lerp(whiteA, Color.white, i);
            _frameClosed.color = Color.Lerp(Color.white, whiteA, i);

            currentTime += Time.deltaTime;
            i = currentTime / duration;

            yield return null;
        }

        _frameOpened.color = Color.white;
        _frameClosed.color = whiteA;

        _isBlinking = false;
    }
}
