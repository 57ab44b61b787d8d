/*
 * Sets one alpha value on every assigned Image and Text while keeping each color's RGB; the
 * SetObjects overloads replace either array.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaGroup : MonoBehaviour
{
	[SerializeField]
	Image[] img;
	[SerializeField]
	Text[] text;

	public void SetAlpha(float value)
	{
		for (int i = 0; i < img.Length; i++)
		{
			// Color is a struct property, so the alpha is changed by assigning a whole new Color.
			img[i].color = new Color(img[i].color.r, img[i].color.g, img[i].color.b, value);
		}

		for (int i = 0; i < text.Length; i++)
		{
			text[i].color = new Color(text[i].color.r, text[i].color.g, text[i].color.b, value);
		}
	}

	public void SetObjects(Image[] imgs)
	{
		img = new Image[imgs.Length];
		img = imgs;
	}

	public void SetObjects(Text[] imgs)
	{
		text = new Text[imgs.Length];
		text = imgs;
	}
}
