/*
 * Copies the inspector flag into a static on Awake, so it can be read without an instance.
 */
using UnityEngine;

public class SettingGame : MonoBehaviour {
	public static SettingGame instance;
	public static bool effectCamera;
	public bool _effectCamera;
	void Awake() {
		instance = this;
		effectCamera = _effectCamera;
	}
}
