/*
 * Turns and steps a character from touch input. Each frame it smooths the drag delta published by
 * TouchModule into yaw and an accumulated pitch. MoveAction, called every frame by held direction
 * buttons, moves the character a fixed distance along its own axes, using its child camera as a
 * probe.
 */
using UnityEngine;

public class MoveCharacter : MonoBehaviour {
    public GameObject characterObj;
    public float moveDistance = 0.1f;

    private GameObject charcterCam;
    private Vector2 mousePos;
    private float rotationY = 0;

    private static MoveCharacter _instance;

    public static MoveCharacter Instance
    {
        get
        {
           
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MoveCharacter)) as MoveCharacter;
                if (!_instance)
                {
                    GameObject container = new GameObject();
                    container.name = "MoveCharacterContainer";
                    _instance = container.AddComponent(typeof(MoveCharacter)) as MoveCharacter;
                }
            }
          
            return _instance;
        }
    }

    private void Awake()
    {
        mousePos = Vector2.zero;
        // characterObj must have a direct child named Camera, because MoveAction moves that child.
        charcterCam = characterObj.transform.Find("Camera").gameObject;
    }


    // Update is called once per frame
    void Update () {
        if (Vector2.zero != TouchModule.Instance.position)
        {
            Debug.Log(TouchModule.Instance.position);
            // Halves the gap to the input each frame: a steady position of 4 gives 2, then 3, then
            // 3.5. A zero input resets the smoothing at once.
            mousePos = Vector2.Lerp(mousePos, TouchModule.Instance.position, 0.5f);
        }
        else
        {
            mousePos = Vector2.zero;
        }

        characterObj.transform.Rotate(0, mousePos.x, 0);
        rotationY += mousePos.y;
        characterObj.transform.localEulerAngles = new Vector3(-rotationY, characterObj.transform.localEulerAngles.y, 0);
    }

    public void MoveAction(CharacterDirection curD)
    {
        switch (curD)
        {
            case CharacterDirection.front:
                charcterCam.transform.localPosition += new Vector3(0,0, moveDistance); 
                break;
            case CharacterDirection.left:
                charcterCam.transform.localPosition += new Vector3(-moveDistance, 0,  0);
                break;
            case CharacterDirection.right:
                charcterCam.transform.localPosition += new Vector3(moveDistance, 0, 0);
                break;
            case CharacterDirection.back:
                charcterCam.transform.localPosition += new Vector3(0, 0, -moveDistance);
                break;
        }

        // Stepping the camera locally and then moving the character to its world position applies
        // the step in the character's rotated frame. Clearing the local offset afterwards stops it
        // building up across calls.
        characterObj.transform.position = charcterCam.transform.position;
        charcterCam.transform.localPosition = Vector3.zero;
    }
}
