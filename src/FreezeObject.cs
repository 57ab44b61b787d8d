using UnityEngine;

/// <summary>
/// The ice on the player hit by a guard's freeze gun. While it shows, the player's animator is
/// stopped, so PlayerController takes no input; it thaws time seconds after the last hit, as the
/// flame burns on for 3 seconds after the last Flame call.
/// </summary>
public class FreezeObject : MonoBehaviour
{
    [SerializeField] private float time = 3f;
    private float timer;

    public void Freeze()
    {
        timer = time;
        gameObject.SetActive(true);
        PlayerAnimator.instance._animator.speed = 0;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            PlayerAnimator.instance._animator.speed = 1;
            gameObject.SetActive(false);
        }
    }
}
