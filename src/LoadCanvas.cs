/*
 * Creates the game, menu, change and watch objects from the assigned prefabs, half a second apart,
 * and stores each in the matching static ControlGame field. A field that already holds an object
 * is skipped, so a later run of Start adds no second copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class LoadCanvas : MonoBehaviour
{
    public GameObject menu, change, game, watch;
    IEnumerator Start()
    {
        yield return new WaitForSeconds(.5f);
        if (ControlGame.game == null)
        {
            ControlGame.game = Instantiate(game);
        }
        yield return new WaitForSeconds(.5f);
        if (ControlGame.menu == null)
        {
            ControlGame.menu = Instantiate(menu);
        }
        yield return new WaitForSeconds(.5f);
        if (ControlGame.change == null)
        {
            ControlGame.change = Instantiate(change);
        }
        yield return new WaitForSeconds(.5f);
        if (ControlGame.watch == null)
        {
            ControlGame.watch = Instantiate(watch);
        }
    }
    public void Create()
    {

    }
}
