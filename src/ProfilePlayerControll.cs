/*
 * Component whose empty Start and Update methods perform no work.
 */
using UnityEngine;

public class ProfilePlayerControll : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
