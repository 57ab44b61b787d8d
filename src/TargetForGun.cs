/*
 * Shows a selection marker on a gun target. A target registers in GameControllInLevel.targetForGun
 * one second after it starts. Active(true) shows the marker and restarts a half-second timer that
 * Update counts down in Game and TestBase modes, so the marker disappears unless it is refreshed.
 * Disable unregisters the target and stops updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetForGun : MonoBehaviour
{
    [SerializeField]
    private GameObject select;

    float timer;

    // Use this for initialization
    IEnumerator Start()
    {
        Active(false);

        yield return new WaitForSeconds(1);

        GameControllInLevel.instance.targetForGun.Add(this);
    }

    public void Active(bool value)
    {
        if(value)
        {
            timer = 0.5f;
        }

        // Toggles the object only when its state changes.
        if(value != select.activeSelf)
        {
            select.SetActive(value);
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            if (select.activeSelf)
            {
                timer -= Time.deltaTime;
                if (timer < 0) Active(false);
            }
        }
    }

    public void Disable()
    {
        GameControllInLevel.instance.targetForGun.Remove(this);
        Active(false);
        enabled = false;
    }
}
