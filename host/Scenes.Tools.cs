// The developer tools' part of the host's scene table: the server that the base viewer
// (SceneDebug) asks in its own field, here the server stand-in; the folder the photo camera
// writes its shots to; the content child that a loop scroll list lays its cells under; and the
// cell prefab of the loop scroll list samples, filled by index through ScrollCellIndex.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void ArrangeTools(Component c)
	{
		switch (c)
		{
			case SceneDebug debug:
				debug.host = ServerData.masterHost;
				break;
			case PhotoCamera photo:
				photo.path = Application.persistentDataPath + "/";
				break;
			case LoopScrollRect list when list.transform.Find("Content") != null:
				list.content = (RectTransform)list.transform.Find("Content");
				break;
		}
	}

	static partial void PrefabTools(string name, List<Type> parts)
	{
		if (name == "ScrollCell") parts.Add(typeof(ScrollIndexCallback1));
	}
}
