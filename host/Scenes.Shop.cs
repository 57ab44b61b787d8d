// The shop of the main scene's menu: the black market's tiles by tab and its buy
// dialog, the loot box's three prize slots, the daily shop's slots, the currency rates of the
// packs, the safe box's button, the periodic sale and the sale pack's item.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using T = BlackMarcket.TypeShop;

public static partial class Scenes
{
	static partial void AddShop(string scene, List<(string, Type[])> content)
	{
		if (!scene.StartsWith("Scene_")) return;
		content.Add(("CanvasMenu/Shop", new[] { typeof(Discount) }));
	}

	static partial void ArrangeShop(Component c)
	{
		switch (c)
		{
			case BlackMarcket bm:
				// Tabs by kind: consumables and one-off goods, guards and buildings, defences, guns,
				// then the drones' tab (4), whose sub-tabs hold the drones, their guns and modules. A
				// tile without a price is priced by its purchases; a gun's item is "Item" + typeGun.
				RectTransform[] tabs = Get<RectTransform[]>(bm, "panelsType");
				RectTransform[] drones = Get<RectTransform[]>(bm, "panelsDrone").Take(3).ToArray();
				Set(bm, "panelsDrone", drones);
				Set(bm, "buttonsDronePanel", Get<Button[]>(bm, "buttonsDronePanel").Take(3).ToArray());
				string[] consumables = { "SoundGrenade", "CombatGrenade", "ScanerGreande", "ElectroGrenade", "Invisible", "TimerSound", "TimerLaser" };
				string[] consumableItems = { "Item0", "Item1", "Item2", "Item3", "Item5", "Item21", "Item22" };
				ItemBlackMarcket[][] tiles =
				{
					new[] { ShopTile(tabs[0], T.Battary, "BM_Battary", "Item26", 500, 0, 0) }
						.Concat(consumables.Select((n, i) => ShopTile(tabs[0], T.Consumable, "BM_" + n, consumableItems[i], 200, 0, 0)))
						.Concat(new[] { ShopTile(tabs[0], T.FlashData, "BM_FlashData", "Item20", 1000, 0, 0, shipping: 10), ShopTile(tabs[0], T.ShieldBase, "BM_ShieldBase", "", 2000, 0, 0, shipping: 20) }).ToArray(),
					new[] { ShopTile(tabs[1], T.Enemy, "BM_Enemy"), ShopTile(tabs[1], T.EnemyBig, "BM_EnemyBig"), ShopTile(tabs[1], T.Server, "BM_Server", goldBuyNow: 10),
						ShopTile(tabs[1], T.ControlConsole, "BM_ControlConsole"), ShopTile(tabs[1], T.CameraConsole, "BM_CameraConsole", unique: true),
						ShopTile(tabs[1], T.Laboratory, "BM_Laboratory", unique: true), ShopTile(tabs[1], T.BaseDrones, "BM_BaseDrones", unique: true) },
					new[] { T.Generator, T.Camera, T.Laser, T.Turret, T.TurretLaser, T.Velcro, T.Pillar, T.Barrel_Explosion }.Select(t => ShopTile(tabs[2], t, "BM_" + t)).ToArray(),
					new[] { 24, 25, 38, 39 }.Select(g => ShopTile(tabs[3], T.EnemyGun, "BM_EnemyGun", "Item" + g, gun: g))
						.Concat(new[] { 40, 41, 42, 43 }.Select(g => ShopTile(tabs[3], T.PlayerGun, "BM_PlayerGun", "Item" + g, gun: g))).ToArray(),
					new ItemBlackMarcket[0],
				};
				ItemBlackMarcket[][] droneTiles =
				{
					new[] { 10, 27, 28, 29, 30, 31, 32 }.Select(d => ShopTile(drones[0], T.Drone, "BM_Drone", "Item" + d)).ToArray(),
					Enumerable.Range(0, 4).Select(g => ShopTile(drones[1], T.DroneGun, "BM_DroneGun", "Item1" + (g + 1), gun: g, shipping: 10)).ToArray(),
					Enumerable.Range(33, 5).Select(m => ShopTile(drones[2], T.DroneModuls, "BM_DroneModuls", "Item" + m, level: 1)).ToArray(),
				};
				Set(bm, "itemBM", tiles.Select(t => new BlackMarcket.ItemBM { item = t }).ToArray());
				Set(bm, "itemBMDrone", droneTiles.Select(t => new BlackMarcket.ItemBM { item = t }).ToArray());
				bm.itemList = tiles.Concat(droneTiles).SelectMany(t => t).ToList();
				// The dialog's one-item and many-items pages sit in its window.
				ShopPanels(bm.panelOne.transform, 1, bm.panelBuy.transform);
				bm.panelMoreItem.transform.SetParent(bm.panelOne.transform.parent, false);
				break;
			case GatchaController gatcha:
				// A box holds three prizes, framed in the colours of basic, midlle and premium.
				Set(gatcha, "item", Enumerable.Range(0, 3).Select(i => ShopPrize(gatcha.transform, i)).ToArray());
				gatcha.colorCategory = new[] { Color.green, Color.blue, Color.magenta };
				break;
			case EveryDayShop daily:
				// Three cosmetics and a card, in one panel; a slot's price sits in its buy button.
				Transform all = StandIn.Engine.Placeholder("Slots", c.transform, true).transform;
				Set(daily, "slots", Enumerable.Range(0, 4).Select(i => ShopSlot(all, i)).ToArray());
				break;
			case UIMenu menu:
				// The shop's tabs, one a ShopPanel.
				menu.shopButtons = Enum.GetNames(typeof(UIMenu.ShopPanel)).Select(n => StandIn.Engine.Placeholder("Tab" + n, c.transform, true).AddComponent<Button>()).ToArray();
				break;
			case Purhaser shop:
				// Gold and crypto a dollar, and crypto a gold as the two imply.
				Set(shop, "courseGoldToDollar", 100f);
				Set(shop, "courseCrypto", 10000f);
				shop.cryptoToGold = 100f;
				// The safe box's count is the label of its buy button.
				ShopPanels(shop.cryptoSafeBox.transform, 1);
				SalePackPrefab();
				break;
		}
	}

	static partial void PrefabShop(string name, List<Type> parts)
	{
		if (name == "PackSale") parts.Add(typeof(SalePack));
	}

	/// <summary>The sale pack's item (UI/PackSale): a panel a kind (crypto, gold, VIP, shield,
	/// cards, flash drives), hidden until it is the one offered, with its two labels; and what
	/// each kind gives at each of the four tiers (4.99$ to 99.99$): VIP and shield in minutes,
	/// flash drives as how many of what size.</summary>
	static void SalePackPrefab()
	{
		GameObject prefab = (GameObject)Resources.Load("UI/PackSale");
		SalePack pack = prefab.GetComponent<SalePack>();
		if (Get<SalePack.PanelItem[]>(pack, "panelImg").Length > 0) return;
		Set(pack, "panelImg", Enum.GetNames(typeof(SalePack.Type)).Select(n =>
		{
			GameObject panel = StandIn.Engine.Placeholder("Panel" + n, prefab.transform, false, true);
			return new SalePack.PanelItem { panel = panel, topText = StandIn.Engine.Placeholder("Top", panel.transform, true, true).AddComponent<Text>(), downText = StandIn.Engine.Placeholder("Down", panel.transform, true, true).AddComponent<Text>() };
		}).ToArray());
		int[] scale = { 1, 3, 10, 20 };
		Set(pack, "typeMoney", scale.Select(k => new SalePack.Money
		{
			name = "", crypto = 50000 * k, gold = 500 * k, vip = 1440 * k, shield = 1440 * k,
			cardChance = new SalePack.CardChance { low = 3 * k, midlle = k, high = k / 3 },
			flash = new[] { new SalePack.FlashData { number = k, dataSize = 256 }, new SalePack.FlashData { number = (k + 1) / 2, dataSize = 512 } },
		}).ToArray());
	}

	/// <summary>A black-market tile of the tab.</summary>
	static ItemBlackMarcket ShopTile(RectTransform tab, T type, string lang, string item = "", int price = 0, int minutes = 0, float indexTime = 3, int goldBuyNow = 0,
		int gun = 0, int level = 0, int shipping = 0, bool unique = false)
	{
		ItemBlackMarcket tile = StandIn.Engine.Placeholder(type.ToString(), tab, true).AddComponent<ItemBlackMarcket>();
		tile.type = type;
		tile.nameLang = lang;
		Set(tile, "nameItem", item);
		Set(tile, "changedPrice", price == 0);
		Set(tile, "priceBuy", price);
		Set(tile, "timeShipping", minutes);
		Set(tile, "indexTime", indexTime);
		Set(tile, "goldBuyNow", goldBuyNow);
		// Shield, flash drive and drone gun keep their gold price; a unique building is locked
		// while the base holds one.
		Set(tile, "priceShipping", shipping);
		Set(tile, "unavailable", unique);
		tile.typeGun = gun;
		tile.levelGun = level;
		return tile;
	}

	/// <summary>A prize slot of the box: the prize's frame, and the models' spawns in the stage.</summary>
	static GatchaItem ShopPrize(Transform box, int i)
	{
		GatchaItem prize = StandIn.Engine.Placeholder("Prize" + i, box, true).AddComponent<GatchaItem>();
		ShopPanels(Get<Transform>(prize, "parent"), 1);
		ShopPanels(Get<Transform>(prize, "spawnDrone"), 2);
		return prize;
	}

	static EveryDayShop.Slot ShopSlot(Transform all, int i)
	{
		Transform slot = StandIn.Engine.Placeholder("Slot" + i, all, true).transform;
		Text price = StandIn.Engine.Placeholder("Price", slot, true).AddComponent<Text>();
		ShopPanels(price.transform, 2);
		return new EveryDayShop.Slot
		{
			typeImgObj = new[] { StandIn.Engine.Placeholder("Icon", slot, true), StandIn.Engine.Placeholder("Image", slot, true) },
			imgCategory = new[] { StandIn.Engine.Placeholder("Category", slot, true).AddComponent<Image>() },
			typeImg = new[] { StandIn.Engine.Placeholder("IconImg", slot, true).AddComponent<Image>(), StandIn.Engine.Placeholder("Img", slot, true).AddComponent<Image>() },
			textPrice = price,
			textLabel = StandIn.Engine.Placeholder("Label", slot, true).AddComponent<Text>(),
		};
	}

	/// <summary>Puts t in holders of its own (under parent, else under its parent), as a label
	/// sits in its button or panel.</summary>
	static void ShopPanels(Transform t, int depth, Transform parent = null)
	{
		Transform holder = parent ?? t.parent;
		for (int i = depth; i > 0; i--)
			holder = StandIn.Engine.Placeholder(t.name + "Panel" + i, holder, true).transform;
		t.SetParent(holder, false);
	}
}
