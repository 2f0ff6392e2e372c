/*
 * Drags a panel vertically with the primary pointer and keeps its local y between the lower bound
 * from and the shared upper bound to. While the button is held, Update takes the pointer's
 * movement since the last frame as touchDelta and adds its y to the panel; a step that would leave
 * the bounds is dropped for that frame rather than clamped. Static flags let other code follow the
 * gesture: a press clears canScroll, and isBlocking rises once the pointer strays over 5 pixels
 * vertically from the press point and clears on release. OnEnable picks the bounds and Awake
 * resets the shared statics; TouchHelp is the argument EndScroll reads for its starting glide
 * speed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class Scroll : MonoBehaviour {

    private const float inertiaDuration = 0.5f;
    /// <summary>
    /// Shared by every Scroll instance: a press in Update clears it, and only OnEnable and
    /// cor_Scroll set it back to true.
    /// </summary>
    public static bool canScroll;

    private Vector3 currentMouse;
    [SerializeField]
    private float _itemSize;
    [SerializeField]
    private GameObject _panel;
    [SerializeField]
    public static List<Achievment_menu> _achievmentsList = new List<Achievment_menu>();
    private Transform _transform;
    private bool dragging;
    public Vector2 scrollPosition;
    /// <summary>
    /// Lowest local y the panel may reach; OnEnable overwrites it with -10 when totmp is nonzero.
    /// </summary>
    [SerializeField]
    private float from = 24;
    [SerializeField]
    public static float to = 1210f;
    private Vector3 lastMouse = new Vector3(0,0);
    private Vector2 lastPos = Vector2.one;

    [SerializeField]
    private exSoftClip softClip;
    /// <summary>
    /// Holds the press time, then on release the press duration in real seconds.
    /// </summary>
    private float timetmp;
    [SerializeField]
    public float totmp;

    public bool isScrolling = false;
    /// <summary>
    /// Goes true once the pointer has moved more than 5 screen pixels vertically from where it was
    /// pressed, so other code can tell a drag from a tap; release and Awake clear it.
    /// </summary>
    public static bool isBlocking = false;

    /// <summary>
    /// Extra height added to the upper bound when OnEnable raises it; any Scroll's Awake resets it
    /// to 0.
    /// </summary>
    public static float achDelta = 0f;

    

    private Vector3 lastMousePos = Vector3.zero;
    private Vector3 touchDelta = Vector3.zero;
    /// <summary>
    /// Where the current press started; the 5-pixel isBlocking test measures from here.
    /// </summary>
    private Vector3 pressPos = Vector3.zero;

    /// <summary>
    /// Because the reset fields are static, a Scroll waking up also resets them for every other
    /// Scroll.
    /// </summary>
    void Awake() {
        _transform = _panel.transform;
        isBlocking = false;
        achDelta = 0.0f;
    }

    void OnEnable() {
        canScroll = true;
        // With totmp zero, from keeps its serialized value and to is only ever raised: with
        // achDelta 300 and to at 1210, to becomes 1520, and a later enable leaves 1520 alone
        // because it is not below 1220. A Scroll with nonzero totmp sets the shared to to 120, so
        // the next zero-totmp enable raises it again.
        if (totmp == 0) {
            if (to < 1220) {
                to = 1220f + achDelta;
            }
        } else {
            from = -10;
            to = 120;
        }
        
    }

   
    private static Vector2 FixTouchDelta(Touch aT) {
		float f=Time.deltaTime / aT.deltaTime;
		if(float.IsNaN(f) || float.IsInfinity(f)) {
			f=1;
		}
		return aT.deltaPosition * f;
	}

    void Update() {
        // Both the last and the press positions start at the press point, so the press frame
        // itself yields a zero delta.
        if (Input.GetMouseButtonDown(0))
        {
            isScrolling = true;
            canScroll = false;
            lastMousePos = Input.mousePosition;
            touchDelta = Vector3.zero;
            pressPos = Input.mousePosition;
        }
        // Zeroing touchDelta stops the panel at once with no glide. This check comes after the
        // press check, so a press and a release in the same frame end with no scrolling.
        if (Input.GetMouseButtonUp(0)) {
            isBlocking = false;
            isScrolling = false;
            touchDelta = Vector3.zero;
            lastMousePos = Vector3.zero;
        }

        Vector3 currMousePos = Input.mousePosition;

        if (isScrolling) {
            // touchDelta is screen pixels moved since the last frame and is applied 1:1 to local
            // y: a pointer going from y 300 to y 312 moves the panel up 12 units.
            touchDelta = currMousePos - lastMousePos;
            lastMousePos = currMousePos;            
            // This measures from the press point rather than from the last frame, so a slow drag
            // still crosses the threshold over several frames.
            if (Mathf.Abs(pressPos.y - Input.mousePosition.y) > 5) {
                isBlocking = true;
            }
        }

        Vector3 localPosition = _transform.localPosition;
        // The whole step is skipped if it would cross a bound, so the panel can stop short of an
        // edge: at y 1215 with to at 1220, a delta of 8 is dropped and the panel stays at 1215. If
        // the panel already lies outside the range, only a step that lands back inside moves it.
        if ((localPosition.y + touchDelta.y > to) || (localPosition.y + touchDelta.y < from))
            return;

        _transform.localPosition += new Vector3(0f, touchDelta.y, 0f);
    }

    [Obsolete]
    
    private void Update2() {
        if (Input.touchCount > 0) {
            Touch aTouch = Input.touches[0];
           
            if (aTouch.phase == TouchPhase.Began) {
                StopCoroutine("EndScroll");
                timetmp = Time.realtimeSinceStartup;
                lastPos = GetInputPos();
               
            }
            if (aTouch.phase == TouchPhase.Stationary) {
                timetmp = Time.realtimeSinceStartup;
            }
            if (aTouch.phase == TouchPhase.Moved) {
                canScroll = false;
                if (Mathf.Abs(lastPos.y - GetInputPos().y) > 0) {
                    canScroll = false;
                    // single-touch scroll
                    if (Achievment_menu.achActive)
                    {
                        // The return exits the whole method, so while Achievment_menu.isBlock is
                        // set the mouse section below is skipped too.
                        if (Achievment_menu.isBlock) return;
                        if (_transform.localPosition.y >= from && _transform.localPosition.y <= to)
                        {
                            _transform.Translate(0f, GUIUtility.ScreenToGUIPoint(aTouch.deltaPosition * (Time.deltaTime / aTouch.deltaTime)).y, 0f);
                            print(_transform.localPosition.y);
                        } else if (_panel.transform.localPosition.y <= from){
                            _transform.Translate(new Vector3(0f, 1f, 0f));
                        } else if (_panel.transform.localPosition.y >= to){
                            _transform.Translate(new Vector3(0f, -1f, 0f));
                        }
                    }
                    else {
                        if (_transform.localPosition.y >= from && _transform.localPosition.y <= to)
                        {
                            _transform.Translate(new Vector3(0f, GUIUtility.ScreenToGUIPoint(aTouch.deltaPosition * (Time.deltaTime / aTouch.deltaTime)).y, 0f));
                            print(_transform.localPosition.y);
                        }
                        else if (_transform.localPosition.y <= from)
                        {
                            _transform.Translate(new Vector3(0f, 1f, 0f));
                        }
                        else if (_transform.localPosition.y >= to)
                        {
                            _transform.Translate(new Vector3(0f, -1f, 0f));
                        }
                    }
                }
            }
           
            if (aTouch.phase == TouchPhase.Ended) {
                lastPos = lastPos - GetInputPos();
                timetmp = Time.realtimeSinceStartup - timetmp;
            }
        }

        currentMouse = Input.mousePosition;

        if (Input.GetMouseButtonDown(0)) {
            dragging = true;
            lastPos = GetInputPos();
            StopCoroutine("EndScroll");
            timetmp = Time.realtimeSinceStartup;
            lastMouse = Input.mousePosition;
        } else if (Input.GetMouseButtonUp(0)) {
            dragging = false;
            lastPos = lastPos - GetInputPos();
            timetmp = Time.realtimeSinceStartup - timetmp;
        }
        if (dragging) {
            canScroll = false;
            // drag & drop scroll
            if (Achievment_menu.achActive) {
                if (Achievment_menu.isBlock) return;
                if (Mathf.Abs(lastPos.y - GetInputPos().y) > 0) {
                    canScroll = false;
                    Vector3 panelPos = _panel.transform.localPosition;
                    float deltaY = 0;
                    // deltaY is the previous frame's mouse y minus this frame's, in screen pixels,
                    // and panel y drops by three times that before clamping: a 10-pixel upward
                    // move gives deltaY -10 and raises y by 30.
                    if (lastPos.y != Input.mousePosition.y) {
                        deltaY = lastMouse.y - currentMouse.y;
                    } else {
                        deltaY = 0;
                    }
                    lastMouse = currentMouse;

                    panelPos.y -= deltaY * 3;
                    panelPos.z = -1;

                    panelPos.y = Mathf.Clamp(panelPos.y, from, to);

                    _panel.transform.localPosition = panelPos;
                }
            } else {
                if (Mathf.Abs(lastPos.y - GetInputPos().y) > 0) {
                    canScroll = false;
                    Vector3 panelPos = _panel.transform.localPosition;
                    float deltaY = 0;
                    if (lastPos.y != Input.mousePosition.y) {
                        deltaY = lastMouse.y - currentMouse.y;
                    } else {
                        deltaY = 0;
                    }
                    lastMouse = currentMouse;

                    panelPos.y -= deltaY * 3;
                    panelPos.z = -1;

                    panelPos.y = Mathf.Clamp(panelPos.y, from, to);

                    _panel.transform.localPosition = panelPos;
                    
                }
                
            }

            
        }
    }
    IEnumerator EndScroll(TouchHelp touch) {
        // Above the upper bound, the panel falls 30 units a frame until it is at or below to, with
        // no easing.
        if (_panel.transform.localPosition.y > to) {
           while (_panel.transform.localPosition.y > to) {
                Vector3 panelPos = _panel.transform.localPosition;
            
                panelPos.y -= 30;
                panelPos.z = -1;
            

                _panel.transform.localPosition = panelPos;
                yield return null;
            }
            
        } else {
            // Starting speed is pixels per second divided by 30, so a touchDelta.y of 300 over 0.5
            // seconds gives 20. Each frame the speed shrinks by 0.6 times the total elapsed
            // seconds times itself, so after 0.1 seconds it is 20 - 0.06 * 20 = 18.8. The decay
            // grows as time passes, and a positive flick ends once speed is under 0.5.
            float speed = touch.touchDelta.y / touch.TouchTime / 30f;
            float startTime = Time.realtimeSinceStartup;
            bool keepScrolling = true;
            while (keepScrolling) {
                Vector3 panelPos = _panel.transform.localPosition;
                speed -= Mathf.Abs(Time.realtimeSinceStartup - startTime) * 0.6f * speed;
                panelPos.y -= speed;
                panelPos.y = Mathf.Clamp(panelPos.y, from, to);

                _panel.transform.localPosition = panelPos;
                if (touch.touchDelta.y / touch.TouchTime > 0) {
                    if (speed < 0.5f) {
                        keepScrolling = false;
                    }
                } else {
                    if (speed > 0.5f) {
                        keepScrolling = false;
                    }
                }
                yield return null;
            }
        }
        Achievment_menu.canOpen = true;
    }


    [Obsolete]
    IEnumerator cor_Scroll() {
        canScroll = false;
        softClip.UpdateClipList();
        softClip.Commit();
        Vector2 lastPos = GetInputPos();
        float time = Time.realtimeSinceStartup;
        float speed = 0f;
        
        bool isUpScroll = false;

        while (Input.GetMouseButton(0)) {
            Vector2 curPos = GetInputPos();
            time = time - Time.realtimeSinceStartup;
            if (time < 0.5f) {
                yield return null;
            }
            speed = ((curPos.y - lastPos.y) / time);

            if (Mathf.Abs(speed) < 0.5f) {
                speed = 0.5f;
            }
            if (Vector2.Distance(curPos, lastPos) > 10) {
                Vector3 panelPos = _panel.transform.localPosition;
                isUpScroll = (curPos.y - lastPos.y) < 0 ? true : false;
                panelPos.y += curPos.y - lastPos.y;
                panelPos.z = -1;

                panelPos.y = Mathf.Clamp(panelPos.y, from, to);
                _panel.transform.localPosition = panelPos;

                lastPos = curPos;
            }

            yield return null;
        }


        canScroll = true;



        float duration = 1f;
        float startTime = Time.realtimeSinceStartup;
        float currTime = Time.realtimeSinceStartup;
        float currSpeed = speed;
        while (currTime - startTime < duration) {
            Vector3 panelPos = _panel.transform.localPosition;
            if (isUpScroll) {
                panelPos.y -= 3 * speed;
            } else {
                panelPos.y += 3 * speed;
            }
            panelPos.y = Mathf.Clamp(panelPos.y, from, to);
            // Speed falls linearly from its last drag value to zero over the second, so halfway
            // through the glide it is half of that value.
            speed = Mathf.Lerp(currSpeed, 0, (currTime - startTime) / duration);
        
            _panel.transform.localPosition = panelPos;            
            currTime = Time.realtimeSinceStartup;
            yield return null;
        }


    }

    /// <summary>
    /// On iPhone and Android this reads the first touch, elsewhere the mouse, and converts it to
    /// world space with the main camera. Input.GetTouch(0) throws when no touch is active, so on
    /// mobile a touch must be present when this is called.
    /// </summary>
    Vector2 GetInputPos() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            return Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        } else {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    internal void ResetScroll() {
        
    }

    void OnDisable() {
        
    }
}


/// <summary>
/// Holds a gesture's duration in seconds and its movement; EndScroll divides one by the other to
/// get its starting glide speed.
/// </summary>
public class TouchHelp {
    public float TouchTime;
    public Vector2 touchDelta;
}
