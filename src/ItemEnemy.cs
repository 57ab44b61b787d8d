/*
 * On start, picks a crypto value from 0 to 19 and clears the key flag.
 */
using System;
using UnityEngine;

public class ItemEnemy : MonoBehaviour 
{
    [HideInInspector]public int crypto;
    [HideInInspector]public bool key = true;
    // Use this for initialization
    void Start () 
    {
        crypto = UnityEngine.Random.Range(0, 20);
        key = false;
    }
}
