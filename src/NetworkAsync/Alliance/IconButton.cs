/*
 * Sets its image on Start to the sprite loaded from Resources at "UI/Alliance/" plus the icon
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NetworkAsync.Alliance
{
	public class IconButton : MonoBehaviour {

		[SerializeField] Image img;
		[SerializeField] int icon;

		public void Start ()
		{
			img.sprite = Resources.Load<Sprite> ("UI/Alliance/" + icon);
		}
	}
}
