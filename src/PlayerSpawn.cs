/*
 * Hides the player's renderer on spawn, and after the first frame plus 0.1 s shows it together
 * with the joystick background.
 */
using UnityEngine;
using System.Collections;

public class PlayerSpawn : MonoBehaviour
{
    [SerializeField] private Renderer _renderer;

    void Awake()
    {
        _renderer.enabled = false;
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        Joystik.instance.bgCircle.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        _renderer.enabled = true;
        Joystik.instance.bgCircle.gameObject.SetActive(true);
    }
}
