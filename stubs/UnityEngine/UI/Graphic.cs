// Stand-in of UnityEngine.UI's graphics: Graphic, MaskableGraphic, Text, Image, RawImage and the
// Outline effect. They keep what the game sets and reads; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public float pixelsPerUnit { get { return 1f; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Outline : UIBehaviour { }
}
