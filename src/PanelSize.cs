using UnityEngine;
using UnityEngine.UI;

public class PanelSize : MonoBehaviour {

	[SerializeField]
	private SizeContent size;

	// Use this for initialization
	private void Start () {
		RectTransform rect = this.GetComponent<RectTransform>();
		float mySize = 1.4f;
		// Assigning a Vector2 sets z scale to 0, flattening depth.
		rect.localScale = new Vector2(mySize,mySize);
		
	}
	
}
