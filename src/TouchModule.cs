/*
 * Turns touches in the lower-left quarter of the screen into a per-frame drag delta that other
 * components read through the shared instance. Update latches a finger when an in-zone touch with
 * a new id appears and counts taps within a short window. It writes position as the scaled
 * movement since the previous frame, and with no touches at all it resets position to zero.
 */
using UnityEngine;

public class TouchModule : MonoBehaviour {
    private static TouchModule _instance;

   
    private Rect touchZone;

    private float tapTimeDelta = 0.3f;       //time allowed between taps
    private int tapCount;

    private float tapTimeWindow;
    private int lastFingerId = -1;

    [HideInInspector]
    public Vector2 fingerDownPos;

    [HideInInspector]
    public Vector2 position;

    [HideInInspector]
    public bool shouldLatchFinger;

    private Touch pTouch;

    [HideInInspector]
    public float mouseSpeed = 1;

    public float moveSensitivity = 10;

    public static TouchModule Instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(TouchModule)) as TouchModule;
                if(!_instance)
                {
                    GameObject container = new GameObject();
                    container.name = "TouchModuleContainer";
                    _instance = container.AddComponent(typeof(TouchModule)) as TouchModule;
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // With a bottom-left origin this is the lower-left quarter; its half sizes later normalise
        // deltas.
        touchZone = new Rect(0, 0, Screen.width * 0.5f, Screen.height * 0.5f);
        // This replaces the default of 1: with moveSensitivity at 10 the scale is 100.
        mouseSpeed = moveSensitivity * 10;
    }

    private void ResetTouch()
    {
        lastFingerId = -1;
        position = Vector2.zero;
        fingerDownPos = Vector2.zero;
    }

    private bool IsFingerDown()
    {
        return (lastFingerId != -1);
    }

    /// <summary>
    /// Clears the latch only when the given id is the latched finger.
    /// </summary>
    private void LatchedFinger(int fingerId)
    {
        if(lastFingerId == fingerId)
        {
            ResetTouch();
        }
    }

    private void Update()
    {
        shouldLatchFinger = false;
        int touchCount = Input.touchCount;

        // tapCount drops to zero once the window has run out.
        if(tapTimeWindow > 0)
        {
            tapTimeWindow -= Time.deltaTime;
        }
        else
        {
            tapCount = 0;
        }

        if(touchCount == 0)
        {
            ResetTouch();
        }
        else
        {
            for(int i = 0; i < touchCount; ++i)
            {
                pTouch = Input.GetTouch(i);
                if(touchZone.Contains(pTouch.position))
                {
                    shouldLatchFinger = true;
                    if(shouldLatchFinger)
                    {
                        if(lastFingerId == -1 || lastFingerId != pTouch.fingerId)
                        {
                            lastFingerId = pTouch.fingerId;
                            fingerDownPos = pTouch.position;

                            // A new finger inside an open window counts as another tap; otherwise
                            // it opens a fresh tapTimeDelta window at one tap.
                            if(tapTimeWindow > 0)
                            {
                                tapCount++;
                            }
                            else
                            {
                                tapCount = 1;
                                tapTimeWindow = tapTimeDelta;
                            }
                        }
                    }

                    if(lastFingerId == pTouch.fingerId)
                    {
                        if(pTouch.tapCount > tapCount)
                        {
                            tapCount = pTouch.tapCount;
                        }

                        // Example: on a 1920 by 1080 screen the zone is 960 wide, so a 12-pixel
                        // horizontal move gives 12 / 480 * 100 = 2.5.
                        position.x = (pTouch.position.x - fingerDownPos.x) / (touchZone.width / 2) * mouseSpeed;
                        position.y = (pTouch.position.y - fingerDownPos.y) / (touchZone.height / 2) * mouseSpeed;
                        // Moving the anchor each frame makes position a per-frame delta rather
                        // than a total drag.
                        fingerDownPos = pTouch.position;
                    }

                    Debug.Log(position);
                }
                
             }
        }
    }
}
