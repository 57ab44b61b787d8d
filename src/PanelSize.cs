using UnityEngine;
using UnityEngine.UI;

public class PanelSize : MonoBehaviour {

	[SerializeField]
	private SizeContent size;

	// Use this for initialization
	private void Start () {
		RectTransform rect = this.GetComponent<RectTransform>();
		float mySize = 1.4f;
		// Keep the existing z scale so depth is not flattened.
		rect.localScale = new Vector3(mySize,mySize,rect.localScale.z);
		
	}
	
}
