// The screens of the main scene's menu that wait on server timers: the laboratory
// (upgrades, cards, info decoding), the buildings (server mining, room unlocking, drone hangar)
// and VIP: the sizes and values they index beyond blank content, and the prefabs they make.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The drones by item, in the order FindEnemy.ImgDrone numbers them.
	static readonly string[] droneItems = { "Item10", "Item27", "Item28", "Item29", "Item30", "Item31", "Item32" };

	static partial void ArrangeTimers(Component c)
	{
		switch (c)
		{
			case Improvement improvement:
				// The pictures of the units without a model, by the numbers the unit panels and the
				// upgrade lists read (up to the pillar's, 8).
				improvement.otherSprite = Enumerable.Range(0, 9).Select(i => Resources.Load<Sprite>("Other" + i)).ToArray();
				// An upgrade's card shows the items of its recipe in a row of slots (the tables
				// ask for one item at most).
				PanelImprovement panel = ((GameObject)Resources.Load("UI/Imp/PanelImprove")).GetComponent<PanelImprovement>();
				if (Get<PanelImprovement.Craft[]>(panel, "listItem").Length > 0) break;
				Transform row = StandIn.Engine.Placeholder("Items", panel.transform, true, true).transform;
				Set(panel, "listItem", Enumerable.Range(0, 3).Select(i => ItemSlot(row, i)).ToArray());
				break;
			case DrawningCard cards:
				// Ten card levels: a tab, its label and its new-card mark each, and a crypto price
				// a card when sold.
				Set(cards, "lvlButtons", Enumerable.Range(0, 10).Select(i => StandIn.Engine.Placeholder("Level" + i, c.transform, true).AddComponent<Button>()).ToArray());
				Set(cards, "buttonText", Enumerable.Range(0, 10).Select(i => StandIn.Engine.Placeholder("LevelText" + i, c.transform, true).AddComponent<Text>()).ToArray());
				Set(cards, "imgNewBut", Enumerable.Range(0, 10).Select(i => StandIn.Engine.Placeholder("LevelNew" + i, c.transform, false)).ToArray());
				Set(cards, "cryptoSell", Enumerable.Range(1, 10).Select(i => i * 100).ToArray());
				break;
			case TranscriptInfo transcript:
				// A card's chance by level, halving from level to level.
				Set(transcript, "drawningChance", Enumerable.Range(0, 10).Select(i => (float)(512 >> i)).ToArray());
				break;
			case LaboratoryMenu lab:
				// The cards' button first (the tutorial points at it), then the locked info's.
				Set(lab, "nameKey", new[] { "Cards", "LockedFlash", "", "", "" });
				break;
			case ServerGameMenu server:
				Set(server, "nameKey", new[] { "BM_Server", "", "", "", "" });
				break;
			case BaseDronesMenu hangar:
				// Only the drones' button (4) is handled.
				Set(hangar, "nameKey", new[] { "", "", "", "", "BM_Drone" });
				break;
			case BaseEditor editor:
				// Each cost is (open rooms * index)^2; the next room needs no level.
				foreach (var (field, index) in new[] { ("indexCrypto", 30f), ("indexIron", 2f), ("indexPowerPoint", 2f), ("indexCoil", 2f), ("indexNitrogen", 2f), ("goldIndex", 3f), ("indexTimeOpen", 4f) })
					Set(editor, field, index);
				Set(editor, "levelOpenRoom", new int[11]);
				// A room's cells (the menu's grid 1, set as the menu is arranged): four cards, then
				// the metal, power units, coils and nitrogen it asks for, whose number each cell
				// shows; no code names the items a cell takes, so each takes any item.
				foreach (InventoryArray.Cell cell in Get<InventoryArray>(editor, "inventary").cells)
					cell.numberCell = StandIn.Engine.Placeholder("Number", cell.cell, true).AddComponent<Text>();
				// A room's button on each base's plan opens that room.
				for (int n = 0; n < 4; n++)
				{
					PlanBase plan = RuntimeResources.assets["plan_base"].LoadAsset<GameObject>("planbase_" + n + "_f").GetComponent<PlanBase>();
					for (int i = 0; i < plan.room.Length; i++)
						plan.room[i].img.GetComponent<ButtonRoom>().idRoom = i;
				}
				break;
			case BaseDronesUI ui:
				// An icon a kind of drone, with its energy fill; three features (health, speed,
				// energy); a picture, a stage and a spawn of the model a kind.
				Set(ui, "prefabs", droneItems.Select(d => new BaseDronesUI.PrefabsGameObject { namePrefab = d, prefab = StandIn.Engine.Placeholder("Icon" + d, c.transform, true, true) }).ToArray());
				Set(ui, "featuresDrone", Get<Text[]>(ui, "featuresDrone").Take(3).ToArray());
				Set(ui, "langFeatures", Get<Text[]>(ui, "langFeatures").Take(3).ToArray());
				Set(ui, "imgDrones", droneItems.Select(d => StandIn.Engine.Placeholder("Img" + d, c.transform, false)).ToArray());
				Set(ui, "spawnDrones", droneItems.Select(d => StandIn.Engine.Placeholder("Spawn" + d, c.transform, true).transform).ToArray());
				// A bomb drone's timer, in seconds (a new drone's is 5).
				Slider bomb = Get<Slider>(ui, "_sliderTimer");
				bomb.minValue = 1;
				bomb.maxValue = 10;
				// The model of each kind, shown in the options.
				foreach (UiDrone.Type type in Enum.GetValues(typeof(UiDrone.Type)))
					RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("drone_" + type).GetComponent<UiDrone>()._type = type;
				break;
			case Vip vip:
				// Four tiers for gold, as long as the four sold for money (Purhaser.minuteVip).
				vip.minuteVip = new[] { 900, 3600, 28800, 86400 };
				vip.goldPuchase = new[] { 50, 150, 1000, 2500 };
				break;
		}
	}

	static partial void PrefabTimers(string name, List<Type> parts)
	{
		switch (name)
		{
			case "Card": parts.AddRange(new[] { typeof(Button), typeof(ButtonCard) }); break;
			case "PanelList": parts.Add(typeof(ImprovementObj)); break;
			case "PanelImprove": parts.Add(typeof(PanelImprovement)); break;
		}
		if (name.StartsWith("drone_") && Enum.TryParse(name.Substring(6), out UiDrone.Type _)) parts.Add(typeof(UiDrone));
	}

	static PanelImprovement.Craft ItemSlot(Transform row, int i)
	{
		Transform slot = StandIn.Engine.Placeholder("Item" + i, row, true, true).transform;
		return new PanelImprovement.Craft { parent = slot, numberText = StandIn.Engine.Placeholder("Number", slot, true, true).AddComponent<Text>() };
	}
}
