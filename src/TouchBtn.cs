/*
 * Calls MoveAction for its direction every frame while held, so movement per second depends on
 * frame rate.
 */
using UnityEngine;

public class TouchBtn : MonoBehaviour {

    //캐릭터 이동방향
    public CharacterDirection cruBtnDirection;

    //터치여부
    private bool isDownBtn;

    private void Update()
    {
        if (isDownBtn)
        {
            MoveCharacter.Instance.MoveAction(cruBtnDirection);
        }
    }

    void OnPress(bool isDown)
    {
            isDownBtn = isDown;
    }
}
