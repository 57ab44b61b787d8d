/*
 * Shows a sound wave as a projector that grows, then shrinks and deactivates, and each frame
 * alerts enemies inside its current radius.
 */
using UnityEngine;

public class ProjectorSound : MonoBehaviour
{
    private Projector sound;

    private bool start;
    private bool disable;
    [SerializeField] private float speedSound = 1f;

    void Start()
    {
        sound = GetComponent<Projector>();
        start = true;
        // Overrides the inspector value, so the lerps always run at rate 2.
        speedSound = 2f;
    }

    /// <summary>
    /// The projection grows toward size 5; at 4.5 it starts shrinking back, and the object
    /// deactivates once the size falls to 0.5, where the detection radius reaches 0.
    /// </summary>
    void Update()
    {
        if (start)
        {
            sound.orthographicSize = Mathf.Lerp(sound.orthographicSize, 5, Time.deltaTime * speedSound);
        }
        else
        {
            sound.orthographicSize = Mathf.Lerp(sound.orthographicSize, 0, Time.deltaTime * speedSound);
        }

        if (sound.orthographicSize >= 4.5f)
        {
            start = false;
            disable = true;
        }
        if ((sound.orthographicSize <= 0.5f) && disable) { gameObject.SetActive(false); }
        // Keeps the projection facing straight down every frame.
        transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        SizeSphereSound(sound.orthographicSize);
    }

    private void SizeSphereSound(float _size)
    {
        // Each enemy inside is sent to the wave's origin with a value of 6 and adds to the shadow
        // score, once per frame it stays inside.
        Collider[] touchingColliders = Physics.OverlapSphere(transform.position, _size - 0.5f, PlayerController.instance.targetMask);
        for (int i = 0; i < touchingColliders.Length; i++)
        {
            if (touchingColliders[i].GetComponent<EnemyController>())
            {
                touchingColliders[i].GetComponent<EnemyController>().Find(transform.position, 6f);
                ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.SoundWave);
            }
        }
    }

}
