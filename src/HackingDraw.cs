/*
 * Draws hacking progress on the UI: a fill image shows a ratio, a label shows text, and on the
 * server variant an arrow eases toward a target x. Min and Max give the arrow's range, half the
 * parent's width to either side of centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class HackingDraw : MonoBehaviour
{

	[SerializeField] private Image imgOpenDoor;
	[SerializeField] private Text _text;
	private string oldText;
	[SerializeField] private RectTransform arrow;
	private float width;
	private float valueX;
	[SerializeField] private CanvasGroup group;

	private void Start()
	{
		width = imgOpenDoor.transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2;
		AudioManager.Play("PanelOpen");
	}

	public void Draw(float startTime, float timer, string text, bool alpha = false)
	{
		// timer / startTime gives the fill: a timer of 3 with startTime 6 fills half.
		imgOpenDoor.fillAmount = timer / startTime;
		// The label is rewritten only when the text changes.
		if(text != oldText)
		{
			_text.text = text;
			oldText = text;
		}
		if(group != null) {
			// Passing alpha hides the whole group without disabling it.
			group.alpha = (alpha) ? 0 : 1;
		}
	}

	public void DrawServer(float value, float percent, string text)
	{
		imgOpenDoor.fillAmount = percent / 100f;
		// Each call moves the arrow a fraction deltaTime * 0.5 of the remaining distance, so it
		// eases toward value over many frames instead of jumping.
		arrow.anchoredPosition = new Vector2(
			Mathf.Lerp(arrow.anchoredPosition.x, value, Time.deltaTime * 0.5f),
			arrow.anchoredPosition.y);
		valueX = arrow.anchoredPosition.x;
		
		if(text != oldText)
		{
			_text.text = text;
			oldText = text;
		}
	}

	public float Min()
	{
		return -width;
	}

	public float Max()
	{
		return width;
	}

	public float Value()
	{
		return valueX;
	}
}
