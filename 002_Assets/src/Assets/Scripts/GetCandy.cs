/*
 * Shows a candy reward and a time label, passes the candy to Stats.SetMoney, then destroys its own
 * object after LIFETIME seconds.
 */
using System.Collections;
using UnityEngine;

public class GetCandy : MonoBehaviour
{
    const float LIFETIME = 2f;

    [SerializeField]
    private exSpriteFont _lblCandy;
    [SerializeField]
    private exSpriteFont _lblTime;

    public void SetCandyAndTime(int candy, int time)
    {
        _lblCandy.text = "+" + candy;
        // A time of 7 shows as "07:00": the number becomes the two-digit field before a fixed
        // ":00".
        _lblTime.text = string.Format("{0:00}:00", time);
        Stats.instance.SetMoney(candy);

        StartCoroutine(cor_Destroy());
    }

    private IEnumerator cor_Destroy()
    {
        yield return new WaitForSeconds(LIFETIME);
        Destroy(gameObject);
    }
}
