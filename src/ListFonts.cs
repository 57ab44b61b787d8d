/*
 * A ScriptableObject asset holding two fonts and four UI sprites as one reference.
 */
using UnityEngine;

[System.Serializable]
public class ListFonts : ScriptableObject
{
   public Font font_label;
   public Font font_text;
   public Sprite button_blue;
   public Sprite big_label_img;
   public Sprite close_big_panel;
   public Sprite close_small_button;

}
