/*
 * Plays the good- or bad-food sound chosen by the serialized type, with no sound for other types.
 * It destroys its own object half a second later.
 */
using System.Collections;
using UnityEngine;

public class FoodMessage : MonoBehaviour
{
    [SerializeField]
    private FoodType _foodType;

    private IEnumerator Start()
    {
        switch (_foodType)
        {
            case FoodType.GOOD:
                {
                    AudioPlayer.instance.PlaySound(Sound.GOOD_FOOD);
                    break;
                }
            case FoodType.BAD:
                {
                    AudioPlayer.instance.PlaySound(Sound.BAD_FOOD);
                    break;
                }
        }
        yield return new WaitForSeconds(0.5f);
        Object.Destroy(gameObject);
    }

}
