/*
 * Holds the base's room objects, which BaseEditor iterates, and MaxRoom entries.
 */
using TransparentMaterial;
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    public GameObject[] room;
    public MaxRoom[] listMaxRoom = new MaxRoom[10]; // 10 ROOM
}
