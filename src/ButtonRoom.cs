/*
 * Opens room buying for number and idRoom and makes it active; the click sound plays unless number
 * is -1.
 */
using UnityEngine;

public class ButtonRoom : MonoBehaviour
{
	public int idRoom;

	public int number = -1;

	public void Open()
	{
		if (number != -1)
        {
			AudioManager.Play("Button");
		}
		BaseEditor.instance.OpenBuyRoom(number, idRoom);
		BaseEditor.instance.RoomActive(number);
	}
}
