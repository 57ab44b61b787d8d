/*
 * Keeps at most one loading image in the static obj; opening again destroys the previous one
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadImg : MonoBehaviour {
	public static GameObject obj;
	public static void Open(Transform parent) {
		if (obj != null) {
			Destroy(obj);
		}
		obj = Instantiate(RuntimeResources.Load("UI/LoadImg"), parent);
		obj.transform.localPosition = Vector3.zero;
	}
	public static void Open(Transform parent, Vector3 localPos) {
		Open(parent);
		obj.transform.localPosition = localPos;
	}
	public static void Destroy() {
		if (obj != null) {
			Destroy(obj);
		}
	}
}
