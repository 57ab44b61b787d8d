/*
 * Shows the feedback popup at most once per run. The first Start only sets firstOpen. Each later
 * Start waits two seconds, picks question 0 to 8 and opens CanvasInterview if that question is
 * still unanswered.
 */
using UnityEngine;
using System.Collections;

public class Interview : MonoBehaviour
{
    public static bool once;
    public static bool firstOpen = false;

	IEnumerator Start ()
    {
        if (firstOpen && !once)
        {
            yield return new WaitForSeconds(2);

            int id = Random.Range(0, 9);

            if (PlayerSave.GetInt("Feedback_" + id) == 0)
            {
                GameObject _obj = Instantiate(Resources.Load("UI/CanvasInterview")) as GameObject;
                _obj.GetComponent<CanvasInterview>().Set(id);
                once = true;
            }
        }

        firstOpen = true;
    }
}
