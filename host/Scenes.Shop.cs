// The shop of the main scene's menu (issue 10): the black market's tiles by tab and its buy
// dialog, the loot box's three prize slots, the daily shop's slots, the currency rates of the
// packs, the safe box's button and the periodic sale.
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
				// Tabs by kind: consumables, guards and the server, furniture, then guns and the
				// drones' tab (4, with sub-tabs of its own), left empty here. A tile without a price
				// is priced by its purchases.
				RectTransform[] tabs = Get<RectTransform[]>(bm, "panelsType");
				ItemBlackMarcket[][] tiles =
				{
					new[] { ShopTile(tabs[0], T.Battary, "BM_Battary", "Item26", 500, 0, 0) },
					new[] { ShopTile(tabs[1], T.Enemy, "BM_Enemy"), ShopTile(tabs[1], T.Server, "BM_Server", goldBuyNow: 10) },
					new[] { ShopTile(tabs[2], T.Generator, "BM_Generator") },
					new ItemBlackMarcket[0],
					new ItemBlackMarcket[0],
				};
				Set(bm, "itemBM", tiles.Select(t => new BlackMarcket.ItemBM { item = t }).ToArray());
				Set(bm, "itemBMDrone", Get<RectTransform[]>(bm, "panelsDrone").Select(p => new BlackMarcket.ItemBM { item = new ItemBlackMarcket[0] }).ToArray());
				bm.itemList = tiles.SelectMany(t => t).ToList();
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
				break;
		}
	}

	/// <summary>A black-market tile of the tab.</summary>
	static ItemBlackMarcket ShopTile(RectTransform tab, T type, string lang, string item = "", int price = 0, int minutes = 0, float indexTime = 3, int goldBuyNow = 0)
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
