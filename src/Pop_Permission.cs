/*
 * Permission popup that activates its object on entry and destroys the whole object on close.
 */
using UnityEngine;

public class Pop_Permission : MonoBehaviour
{
    void Start ()
    {
       
    }
    
    void Update ()
    {
        
    }

    public void EnterPopup()
    {
        gameObject.SetActive(true);
    }

    public void ClosePopup()
    {
        Destroy(this.gameObject);
    }
}
