/*
 * Caches the Text component at start and logs its pixelsPerUnit every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMove : MonoBehaviour
{
	private Text _text;

	private void Start()
	{
		_text = GetComponent<Text>();
	}

	private void Update()
	{
		print("TExt: " + _text.pixelsPerUnit);
	}
}
