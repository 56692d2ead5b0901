/*
 * Has no behaviour; ClassRoomPageManager calls its empty Init only when it is active and enabled.
 */
using UnityEngine;

public class ClassRoomStoryController : MonoBehaviour
{
    void Start ()
    {
    }

    void Update ()
    {
        
    }

    public void Init ()
    {
        
    }
}
