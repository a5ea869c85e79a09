/*
 * Drives a demo character from touch input. The first in-zone touch's per-frame drag turns the
 * character about its up axis and raises or lowers a look target that the camera keeps facing. A
 * second finger makes it run forward, or backward while the linked back button is held. Up to two
 * fingers are tracked in parallel slots that keep a finger id and a last position.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoPlayer : MonoBehaviour
{
    public Animator anim;
    public Camera rotCam;
    public Transform objLookTr; 
    public float fSpeed = 5f;
    public float fXRotSpeed = 40.0f;
    public float fYRotSpeed = 5f;
    
    private Transform tr; 
    private Vector2 VSP = Vector2.zero;

    private Rect touchZone;
    /// <summary>
    /// Per-slot finger ids, where -1 means free; slot i pairs with touch index i.
    /// </summary>
    private int[] lastFingerID; 
    private Vector2[] lastPos; 
    private List<Vector2> posList;

    private bool bBack;
    public DemoBtn BackBtn;

    void Start()
    {
        tr = transform;  
        lastFingerID = new int[2];  
        lastPos = new Vector2[2];
        posList = new List<Vector2>(); 
        for (int i = 0; i < 2; ++i)
        {
            lastFingerID[i] = -1;
            lastPos[i] = Vector2.zero;
        }
        // Touch positions have a bottom-left origin, so this zone leaves out the top 50 pixels of
        // the screen.
        touchZone = new Rect(0, 0, Screen.width, Screen.height - 50);
    }

    void Update()
    {
        Action(Time.deltaTime);
        // This is read after Action, so movement in a frame uses the back-button state from the
        // previous frame.
        bBack = BackBtn.OnPresse; 
    }

    void Action(float deltaTime)
    {
        // 단말기에 터치 조작이 있을때...
        if (Input.touchCount > 0)
        {
            posList.Clear();

            // 터치 처리 ( 0:제일처음 손가락 1:2개의 손가락으로 처리되도록 코드를 작성함 )
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (i > 1) break;
               
                Touch touch = Input.GetTouch(i);
                if (touchZone.Contains(touch.position) == false)
                    continue;

                // A new or changed finger restarts from its current position, so its first delta
                // is zero rather than a jump.
                if (lastFingerID[i] == -1 || lastFingerID[i] != touch.fingerId)
                {
                    lastFingerID[i] = touch.fingerId;
                    lastPos[i] = touch.position;
                }
                
                if (lastFingerID[i] == touch.fingerId)
                {
                    Vector2 movePoint = Vector2.zero;
                    movePoint.x = (touch.position.x - lastPos[i].x) *10.0f;
                    movePoint.y = (touch.position.y - lastPos[i].y) *10.0f;
                    posList.Add(movePoint);

                    lastPos[i] = touch.position;
                    if (touch.phase == TouchPhase.Ended ||
                    touch.phase == TouchPhase.Canceled )
                    {
                        lastFingerID[i] = -1;
                    }

                }
            }

            Vector2 sp = Vector2.zero;
            if (posList.Count > 0)
            {
                // Only the first collected delta steers. Example: a 3-pixel horizontal drag gives
                // sp.x = 30, and at deltaTime 0.02 with fXRotSpeed 40 that turns the character 24
                // degrees.
                sp = posList[0];

                // 처리된 정보를 통해서 플레이어를 이동처리
                // 회전 처리
                Quaternion rot = Quaternion.AngleAxis( sp.x * deltaTime * fXRotSpeed, tr.up );
                tr.rotation = tr.rotation * rot;


                Vector3 newPos = objLookTr.position;
                newPos.y += sp.y * deltaTime * fYRotSpeed * 0.2f;
                objLookTr.position = newPos;


                rotCam.transform.LookAt(objLookTr);
                // 회전 및 전진처리            
                if (Input.touchCount > 1)
                {
                    if (bBack)
                    {
                        tr.position -= tr.forward * fSpeed * Time.deltaTime;
                    } else
                    {
                        tr.position += tr.forward * fSpeed * Time.deltaTime;                    
                    }
                    anim.SetBool("Run", true);
                }
                else
                {
                    anim.SetBool("Run", false); 
                }
            }
        }
    }
   
    public void AddWSpeed()
    {
        fSpeed += 1;
    }

    public void MinWSpeed()
    {
        if (fSpeed > 1)
            fSpeed -= 1;
    }

    public void AddXSpeed()
    {
        fXRotSpeed += 1;
    }

    public void MinXSpeed()
    {
        if (fXRotSpeed > 1)
            fXRotSpeed -= 1;
    }

    public void AddYSpeed()
    {
        fYRotSpeed += 0.2f;
    }

    public void MinYSpeed()
    {
        if (fYRotSpeed > 0.5f)
            fYRotSpeed -= 0.2f;
    }
}
