/*
 * After four seconds the hit effect moves itself under the Transform held in parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitParticle : MonoBehaviour
{
    [HideInInspector] public Transform parent;
    
    IEnumerator Start()
    {
        yield return new WaitForSeconds(4);
        transform.SetParent(parent);
    }
}
