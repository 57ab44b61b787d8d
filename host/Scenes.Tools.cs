// The developer tools' part of the host's scene table: the developers' scene "Developers" (the
// base viewer by player id, the photo camera, the movement recorder recording the camera, and
// the loop scroll list samples on a canvas scaled by its screen size); the server that the base
// viewer (SceneDebug) asks in its own field, here the server stand-in; the folder the photo
// camera writes its shots to; the content child that a loop scroll list lays its cells under;
// and the cell prefabs of the loop scroll list samples, filled by index through ScrollCellIndex.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddTools(string scene, List<(string, Type[])> content)
	{
		if (scene != "Developers") return;
		content.Add(("CanvasDebug", new[] { typeof(SceneDebug) }));
		content.Add(("Main Camera", new[] { typeof(Camera), typeof(FallowCamera), typeof(PhotoCamera), typeof(RecordMove) }));
		content.Add(("Recorder", new[] { typeof(RecordController) }));
		content.Add(("CanvasLists", new[] { typeof(Canvas), typeof(SizeContent) }));
		content.Add(("CanvasLists/Panel", new[] { typeof(PanelSize) }));
		for (int i = 1; i <= 3; i++)
		{
			content.Add(("CanvasLists/Panel/List" + i, new[] { i == 2 ? typeof(LoopHorizontalScrollRect) : typeof(LoopVerticalScrollRect), typeof(SG.InitOnStart) }));
			content.Add(("CanvasLists/Panel/List" + i + "/Content", new[] { typeof(RectTransform) }));
		}
	}

	static partial void ArrangeTools(Component c)
	{
		switch (c)
		{
			case SceneDebug debug:
				debug.host = ServerData.masterHost;
				break;
			case PhotoCamera photo:
				photo.path = Application.persistentDataPath + "/";
				// The developers' scene holds no base for the base view's camera: the photo camera
				// has the camera from the start.
				if (StandIn.Engine.ActiveScene != "Developers") break;
				Set(photo, "type", Enum.ToObject(Get<object>(photo, "type").GetType(), 1));
				photo.GetComponent<FallowCamera>().enabled = false;
				break;
			case LoopScrollRect list when list.transform.Find("Content") != null:
				list.content = (RectTransform)list.transform.Find("Content");
				// The samples' lists ListN: 50 cells of the sample ScrollIndexCallbackN, in a view of 250.
				if (list.transform.parent.name != "Panel") break;
				list.totalCount = 50;
				list.prefabPoolName = list.name == "List1" ? "ScrollCell" : "ScrollCell" + list.name.Substring(4);
				((RectTransform)list.transform).sizeDelta = new Vector2(250, 250);
				break;
		}
	}

	static partial void PrefabTools(string name, List<Type> parts)
	{
		if (name == "ScrollCell") parts.Add(typeof(ScrollIndexCallback1));
		if (name == "ScrollCell2") parts.Add(typeof(ScrollIndexCallback2));
		if (name == "ScrollCell3") parts.Add(typeof(ScrollIndexCallback3));
	}
}
