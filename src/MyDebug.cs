/*
 * Declares an empty MonoBehaviour, so attaching it adds no behaviour to a GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyDebug : MonoBehaviour
{
}
