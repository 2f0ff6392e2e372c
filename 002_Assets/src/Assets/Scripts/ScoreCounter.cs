/*
 * Animates a label counting up to a random score. The Roll button in OnGUI resets progress and
 * picks a target, and Update then advances progress over _animationTime seconds, writing the
 * cubic-eased value each frame.
 */
using UnityEngine;

/// <summary>
/// Score counter.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
    #region Variables

    private float _end;

    [SerializeField]
    private exSpriteFont _label;

    private float _start;
    private float _totalTime;

    private float _animationTime = 5;
    private float _t = -1;

    #endregion

    #region Unity lifecycle

    void Update()
    {
        if ( _t >= 0 && _t <= 1 )
        {
            _totalTime += Time.deltaTime;

            _t += Time.deltaTime / _animationTime;
            _t = Mathf.Clamp01( _t );

            _label.text = string.Format("{0:0}" , CubicEaseIn( _t, _start, _end) );

            // The clamp guarantees that _t reaches exactly 1, so resetting it to -1 here stops
            // further updates.
            if ( _t == 1 )
            {
                _t = -1;
            }
        }
    }

    private float CubicEaseIn( float t, float start, float end )
    {
        return (end - start)*t*t*t + start;
    }


    private void OnGUI()
    {
        if ( GUI.Button( new Rect( Screen.width/2-50, Screen.height/2, 100, 40 ), "Roll") )
        {
            _totalTime = 0;

            _t = 0;

            // The integer overload of Random.Range excludes its upper bound, so the target lies in
            // 50000..99999.
            _end = Random.Range(50000, 100000);
        }
    }

    #endregion
}
