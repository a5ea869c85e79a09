/*
 * Unity component holding an inspector-assigned array of point transforms.
 */
using UnityEngine;

public class ChapterPoint : MonoBehaviour
{
    public Transform[] objPoint;
}
