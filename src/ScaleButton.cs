using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The size slider of the control-layout editor (SettingButton): it resizes the on-screen button
/// last pressed, which ButtonPosition hands over with its saved scale.
/// </summary>
public class ScaleButton : MonoBehaviour
{
	public static ScaleButton instance;

	[SerializeField] Slider slider;

	RectTransform target;

	void Awake()
	{
		instance = this;
		slider.onValueChanged.AddListener(SetScale);
	}

	public void SetObjScale(RectTransform target, float currentScale)
	{
		// The button is given its canvas scale first, which OnDrag needs to turn pixels into
		// canvas units.
		target.GetComponent<ButtonPosition>().SetControll(target.GetComponentInParent<Canvas>().scaleFactor);
		// The slider shows the button's scale without resizing it.
		this.target = null;
		slider.value = currentScale;
		this.target = target;
	}

	void SetScale(float value)
	{
		if (target == null)
			return;
		target.localScale = new Vector3(value, value, 1);
		target.GetComponent<ButtonPosition>().SetPosition();
	}
}
