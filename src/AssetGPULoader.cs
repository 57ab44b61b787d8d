using System.Collections;
using UnityEngine;

/// <summary>
/// Warms up what a level is about to show, so the first use does not stall on uploading its
/// meshes, textures and effects: as LoadResources does, a copy is spawned out of view at z = 100
/// and drawn once, then removed.
/// </summary>
public static class AssetGPULoader {
	/// <summary>
	/// obj is a prefab or a collection of prefabs; anything else, null included, has nothing to
	/// warm up.
	/// </summary>
	public static void PreLoadObject(object obj) {
		if (obj is GameObject prefab) {
			GameObject copy = Object.Instantiate(prefab, new Vector3(0, 0, 100), Quaternion.identity);
			Object.Destroy(copy, 1f);
		} else if (obj is IEnumerable list) {
			foreach (object o in list) {
				PreLoadObject(o);
			}
		}
	}
}
