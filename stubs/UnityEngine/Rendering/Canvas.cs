// Stand-in of UnityEngine.Canvas and CanvasGroup: nothing is drawn; they keep the scale factor
// and the group's alpha.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField] float m_ScaleFactor = 1f;

		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}
}
