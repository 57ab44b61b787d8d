/*
 * Fades a CanvasGroup out and destroys its object. After a one-second hold, alpha drops by speed
 * per second until it reaches 0.01. With speed 1 that takes about two seconds in all. SetActive
 * only toggles the fade once some instance is registered; otherwise it destroys the object at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmothCanvas : MonoBehaviour {
	public static SmothCanvas instance;
	CanvasGroup _group;
	/// <summary>
	/// Counts down across enabled frames only and is never reset.
	/// </summary>
	float timer = 1;
	[SerializeField]
	float speed = 1;
	void Awake () {
		_group = GetComponent<CanvasGroup> ();
	}
	public void SetInstance () {
		instance = this;
	}
	public void SetActive (bool value) {
		if (instance != null) {
			enabled = value;
		} else {
			Debug.Log ("SmothCanvas NULL");
			Destroy (gameObject);
		}
	}
	void Update () {
		timer -= Time.deltaTime;
		if (timer < 0) {
			_group.alpha -= Time.deltaTime * speed;
			if (_group.alpha <= 0.01f) {
				Destroy (gameObject);
			}
		}
	}
}
