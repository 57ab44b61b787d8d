/*
 * A MonoBehaviour whose Start and Update run no code.
 */
using UnityEngine;

public class VelcroBomb : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
