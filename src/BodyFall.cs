/*
 * Plays a sound at 0.65 volume and a random pitch from 0.8 to 1.2 when this body hits Floor while
 * its root EnemyController is disabled.
 */
using UnityEngine;

public class BodyFall : MonoBehaviour
{
    [SerializeField] private AudioSource sound;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.CompareTag("Floor") && !transform.root.GetComponent<EnemyController>().enabled)
        {
            sound.volume = 0.65f;
            sound.pitch = Random.Range(0.8f, 1.2f);
            sound.Play();
        }
    }
}
