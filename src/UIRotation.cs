/*
 * Lets the player spin a preview model by dragging, and turns it slowly on its own once dragging
 * stops. The model is found lazily: by nameChild under spawn[0], or, when nameChild is empty, by
 * trying every name in namesChild under every spawn point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIRotation : MonoBehaviour,IDragHandler
{
    public Transform[] spawn;
    [SerializeField] float speed = 350;
    [SerializeField] string nameChild = "PlayerUI";

    Transform child;
    [SerializeField] string[] namesChild;
    /// <summary>
    /// Seconds left before idle rotation resumes; each drag resets it to 1.
    /// </summary>
    float rotateFinger;

    public void OnDrag(PointerEventData eventData)
    {
        if (child == null)
        {
            if (nameChild != string.Empty)
            {
                child = spawn[0].transform.Find(nameChild);
            }
            else
            {
                for (int i = 0; i < namesChild.Length; i++)
                {
                    for (int n = 0; n < spawn.Length; n++)
                    {
                        // Later matches overwrite earlier ones, so the last name and spawn point
                        // that resolves wins.
                        if (spawn[n].transform.Find(namesChild[i]))
                        {
                            child = spawn[n].transform.Find(namesChild[i]);
                        }
                    }
                }
            }
        }

        // Scaling by Deg2Rad shrinks the rate: speed 350 gives about 6.1 degrees of turn per unit
        // of Mouse X.
        float rotX = Input.GetAxis("Mouse X") * speed * Mathf.Deg2Rad;
        child.Rotate(Vector3.up, -rotX); ;
        rotateFinger = 1;
    }

    private void Update()
    {
        rotateFinger -= Time.deltaTime;

        // Idle spin starts one second after the last drag, at 20 degrees per second.
        if (rotateFinger < 0)
        {
            if (child == null)
            {
                if (nameChild != string.Empty)
                {
                    child = spawn[0].transform.Find(nameChild);
                }
                else
                {
                    for (int i = 0; i < namesChild.Length; i++)
                    {
                        for (int n = 0; n < spawn.Length; n++)
                        {
                            // Any exception during the lookup is swallowed, so the idle loop
                            // simply tries again on later frames.
                            try
                            {
                                if (spawn[n].transform.Find(namesChild[i]))
                                {
                                    child = spawn[n].transform.Find(namesChild[i]);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

        
                if (child != null) child.Rotate(Vector3.up,-20*Time.deltaTime);
        }
    }
}
