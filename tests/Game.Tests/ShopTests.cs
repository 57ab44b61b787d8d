// The shop of the menu: the black market (crypto purchase shipped on the server's time, rush
// for gold, buy now, defences once a generator stands, the drones' tab), loot boxes (paid, for
// a video, the free box's timer), the daily points shop, in-app purchases through the billing
// stand-in and the game's receipt check, the ban report, the periodic sale, the sale pack on its
// three-day clock and the internet check before a spend.
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = BlackMarcket.TypeShop;

public class ShopTests : GameTest
{
	[Fact]
	public void ABlackMarketPurchaseTakesTheCryptoShipsOnTheServersTimeAndLandsInTheWarehouse()
	{
		// 5000 crypto covers the first guard's 3136.
		Menu(p => p.Values["Crypto"] = "5000");
		BlackMarcket bm = Market(1);
		ItemBlackMarcket enemy = Tile(T.Enemy);
		// The first guard costs (1 * 56)^2 crypto and ships in 2 minutes.
		Assert.Equal("3136", Label(enemy));
		// Clicking the tile selects it. Buy then spends for whichever tile is selected, so the
		// order matters.
		Click(enemy.button);
		bm.Buy();
		// shippingItem holds the index in itemList of the tile being shipped. It is -1 when
		// nothing ships, as seen once the delivery lands.
		Until(() => bm.shippingItem == bm.itemList.IndexOf(enemy), 10, "shipping");
		// 5000 - 3136 = 1864. The server's stored value must match the game's.
		Assert.Equal(1864, EncriptValue.GetInt("Crypto"));
		lock (server.State) Assert.Equal("1864", server.State.Player("1000").Get("Crypto"));
		// The request gives the shipping time in minutes.
		Assert.Equal("2", Last("/Replica/BM/setBuyCrypto.php")["Time"]);
		// The save holds the shipping's end as Unix seconds. Two minutes is 120 s, so a value from
		// 100 to 120 allows up to 20 s for the request round trip.
		Assert.InRange(long.Parse(PlayerSave.GetString("UtcTimeBlackMarcketTime")) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 100, 120);
		// A battery's dialog looked at while the guard ships adds no battery to the delivery.
		Click(Tile(T.Battary).button);
		// Sixty seconds in, about half the 120 s shipping is left, so the warehouse slot must
		// still be empty.
		Engine.Run(60);
		Assert.Equal("", PlayerSave.GetString("IdFurniture_0"));
		// The 70 s more covers the rest of the shipping.
		Until(() => PlayerSave.GetString("IdFurniture_0") != "", 70, "delivery");
		// A guard lands in the warehouse as furniture, not in the base inventory.
		Assert.Equal("Enemy", BaseSaveSystem.BaseSaveControl.GetNamePrefab(PlayerSave.GetString("IdFurniture_0")));
		Assert.Equal("", InventaryControll.GetCellName("InventaryBase_", 0));
		Assert.Equal(-1, bm.shippingItem);
		// The next guard costs (2 * 56)^2.
		Assert.Equal("12544", Label(enemy));
	}

	[Fact]
	public void ATurretIsSoldOnceAGeneratorStandsInTheBaseAndShipsToTheWarehouse()
	{
		Menu(p => { p.Values["Crypto"] = "5000"; p.Values["Gold"] = "100"; });
		Market(2);
		// Without a generator in the base, the turret's label shows the need-generator text
		// instead of a price.
		Assert.Equal(LocalizationManager.GetWord("BM_NeedGenerator"), Label(Tile(T.Turret)));
		// The debug purchase grants a generator. The steps that follow place it the way a player
		// would: switch to the base, aim the camera, open the furniture list, pick the item,
		// install it and save its position.
		BlackMarcket.instance.BuyItemForDebug("Generator");
		MainMenu.instance.ChangeBase();
		Finger.Look(new Vector3(2, 0, -1.5f));
		CreateFurniture.instance.Open();
		Engine.Run(3);
		Engine.Find<ButCreateFurniture>().Use();
		Engine.Run(1);
		CreateFurniture.instance.Install();
		Engine.Run(1);
		PositionObject.instance.OpenPanel(true);
		PositionObject.instance.Save();
		// The generator counts only once the game is back in the menu with exactly one generator
		// registered.
		Until(() => ControlGame._typeGame == ControlGame.TypeGame.Menu && ControlGame.instance.generator.Count == 1, 10, "generator placed");
		BlackMarcket bm = Market(2);
		ItemBlackMarcket turret = Tile(T.Turret);
		Assert.Equal("3136", Label(turret));
		// Rush pays gold to end the shipping, so 10 s are enough for the delivery.
		Rush(bm, turret);
		Until(() => PlayerSave.GetString("IdFurniture_0") != "", 10, "delivery");
		Assert.Equal("Turret", BaseSaveSystem.BaseSaveControl.GetNamePrefab(PlayerSave.GetString("IdFurniture_0")));
	}

	[Fact]
	public void ADroneOfTheDronesTabLandsInTheBaseInventory()
	{
		Menu(p => { p.Values["Crypto"] = "5000"; p.Values["Gold"] = "100"; });
		BlackMarcket bm = Market(4);
		ItemBlackMarcket drone = Tile(T.Drone);
		Rush(bm, drone);
		// A drone goes to the first base inventory cell under the tile's item name.
		Until(() => InventaryControll.GetCellName("InventaryBase_", 0) == drone.NameItem(), 10, "delivery");
		Assert.Equal(1, PlayerSave.GetInt("DroneInGame"));
		// The drone gets a default name: the localized drone word and its index, here 0.
		Assert.Equal(LocalizationManager.GetWord("BM_Drone") + " 0", PlayerSave.GetString("NameDroneCustom0"));
		// The drone guns' sub-tab sells guns for the drone.
		bm.OpenDrone(1);
		Engine.Run(1);
		// Every gun on the drone-guns sub-tab carries the 3136 price.
		Assert.All(bm.itemList.Where(i => i.type == T.DroneGun), g => Assert.Equal("3136", Label(g)));
	}

	[Fact]
	public void ASalePackOpensOnItsThreeDayClockWithThreeOffers()
	{
		// Before entry the save gets KitJunior and a sale-pack time of yesterday, so the pack is
		// already due when the menu opens.
		Menu(null, () => { PlayerSave.SetInt("KitJunior", 1); PlayerSave.SetString("SalePackTime_time", DateTime.Now.Date.AddDays(-1).ToString()); });
		Purhaser shop = Purhaser.instance;
		Until(() => shop.panelPack.activeSelf, 5, "sale pack");
		Assert.Equal("EveryThreeDay", shop.nameSalePack);
		// Opening the pack moves its next time three days on from today.
		Assert.Equal(DateTime.Now.Date.AddDays(3).ToString(), PlayerSave.GetString("SalePackTime_time"));
		System.Collections.Generic.List<SalePack> packs = Field<System.Collections.Generic.List<SalePack>>(shop, "salePack");
		Assert.Equal(3, packs.Count);
		for (int i = 0; i < 3; i++)
		{
			// Single throws unless exactly one of an offer's panels is active. Each of the three
			// offers must show one panel with top text.
			SalePack.PanelItem shown = Field<SalePack.PanelItem[]>(packs[i], "panelImg").Single(p => p.panel.activeSelf);
			Assert.NotEqual("", shown.topText.text);
		}
	}

	[Fact]
	public void BuyingWithTooLittleCryptoIsRefusedAndOpensTheCryptoShop()
	{
		// 3000 crypto is short of the guard's 3136.
		Menu(p => p.Values["Crypto"] = "3000");
		BlackMarcket bm = Market(1);
		Click(Tile(T.Enemy).button);
		bm.Buy();
		Engine.Run(2);
		Assert.True(UIMenu.instance.cryptoShopPanel.activeSelf);
		// The refusal happens in the game before any request, so the server's crypto and the
		// shipping state stay untouched.
		Assert.Equal(0, Requests("/Replica/BM/setBuyCrypto.php"));
		Assert.Equal(3000, EncriptValue.GetInt("Crypto"));
		Assert.Equal(-1, bm.shippingItem);
	}

	[Fact]
	public void AShippingBlocksTheNextPurchaseAndGoldEndsItAtOnce()
	{
		Menu(p => { p.Values["Crypto"] = "9000"; p.Values["Gold"] = "100"; });
		BlackMarcket bm = Market(1);
		ItemBlackMarcket enemy = Tile(T.Enemy);
		Click(enemy.button);
		bm.Buy();
		Until(() => bm.shippingItem != -1, 10, "shipping");
		// A second Buy while a shipping runs is refused with the shipping message.
		Click(Tile(T.Server).button);
		bm.Buy();
		Until(() => PanelOk.text == LocalizationManager.GetWord("BM_ShippingProduct"), 5, "one shipping at a time");
		// The shipping's button asks gold: (minutes left + 1) / (2 minutes / 4 gold).
		Engine.Run(2);
		// While shipping, the tile's label shows a gold price in place of crypto.
		Assert.Equal("5", Label(enemy));
		// Clicking the shipping tile pays the gold and ends the shipping at once.
		Click(enemy.button);
		Until(() => PlayerSave.GetString("IdFurniture_0") != "", 10, "delivery");
		// The gold request carries the 5 shown. 100 - 5 = 95 locally, and the server clears the
		// shipped item's name.
		Assert.Equal("5", Last("/Replica/BM/setGold.php")["Gold"]);
		Assert.Equal(95, EncriptValue.GetInt("Gold"));
		lock (server.State) Assert.Equal("", server.State.Player("1000").Get("NameItemBM"));
		// Only the first purchase ever reached the crypto path. The refused second Buy made no
		// request.
		Assert.Equal(1, Requests("/Replica/BM/setBuyCrypto.php"));
	}

	[Fact]
	public void BuyNowPaysGoldAndDeliversAtOnce()
	{
		Menu(p => p.Values["Gold"] = "100");
		BlackMarcket bm = Market(1);
		ItemBlackMarcket serverTile = Tile(T.Server);
		// ClickBuyNow opens the buy-now panel for this tile rather than starting a shipping.
		serverTile.ClickBuyNow();
		BMBuyNow now = bm.panelBuyNow.GetComponent<BMBuyNow>();
		// 10 gold, the shipping's 4 and the 3136 crypto at 100 a gold.
		Assert.Equal("45", Field<Text>(now, "gold").text);
		// Traced from the comment above: 10 + 4 + 3136 / 100 with the fraction dropped (31) gives
		// 45.
		now.Click();
		Until(() => PlayerSave.GetString("IdFurniture_0") != "", 5, "delivery");
		Assert.Equal("Server", BaseSaveSystem.BaseSaveControl.GetNamePrefab(PlayerSave.GetString("IdFurniture_0")));
		// 100 - 45 = 55.
		Assert.Equal(55, EncriptValue.GetInt("Gold"));
		// The server's gold is polled because its update can land after the local one.
		Until(() => { lock (server.State) return server.State.Player("1000").Get("Gold") == "55"; }, 5, "gold on the server");
	}

	[Fact]
	public void AnItemWithoutShippingLandsInTheInventory()
	{
		Menu(p => p.Values["Crypto"] = "1000");
		BlackMarcket bm = Market(0);
		Click(Tile(T.Battary).button);
		bm.Buy();
		// The battery has no shipping, so it lands straight in the first inventory cell as Item26
		// with a value of 100.
		Until(() => InventaryControll.GetCellName("InventaryBase_", 0) == "Item26", 5, "battery");
		Assert.Equal(100, InventaryControll.GetCellValue("InventaryBase_", 0));
		// 1000 - 500 = 500, so the battery cost 500 crypto.
		Assert.Equal(500, EncriptValue.GetInt("Crypto"));
		Assert.Contains(LocalizationManager.GetWord("BM_Battary"), PanelOk.text);
	}

	[Fact]
	public void AShippingGoesOnAfterARestartUntilTheServersTime()
	{
		Menu(p => p.Values["Crypto"] = "5000");
		BlackMarcket bm = Market(1);
		Click(Tile(T.Enemy).button);
		bm.Buy();
		Until(() => bm.shippingItem != -1, 10, "shipping");
		int shipping = bm.shippingItem;
		// Away from the game until 20 s of the shipping are left on the server's clock.
		PlayerSave.SetString("UtcTimeBlackMarcketTime", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 20).ToString());
		PlayerSave.Save();
		// Restart drops the running game. Load and Boot start it again from the saved state, which
		// must hold the shipping's tile index.
		Restart();
		PlayerSave.Load();
		Boot();
		Until(() => BlackMarcket.instance != null && BlackMarcket.instance.shippingItem == shipping, 120, "shipping read back");
		// Ten of the 20 s are gone, so nothing is delivered yet.
		Engine.Run(10);
		Assert.Equal("", PlayerSave.GetString("IdFurniture_0"));
		// The rest arrives within the following 20 s, timed by the saved end and not by a fresh
		// two minutes.
		Until(() => PlayerSave.GetString("IdFurniture_0") != "", 20, "delivery");
		Assert.Equal("Enemy", BaseSaveSystem.BaseSaveControl.GetNamePrefab(PlayerSave.GetString("IdFurniture_0")));
	}

	[Fact]
	public void APaidBoxGrantsThePrizesTheServerDrewAndTakesItsPrice()
	{
		Menu(p => p.Values["Gold"] = "100");
		// Record has to wrap the path before the box opens, or the reply would be missed.
		Func<string> drawn = Record("/Replica/Gatcha/getItem.php");
		GatchaController.instance.OpenBox(0);
		// GatchaAttempt counts opened boxes. Waiting for both the reply and the count means the
		// prizes have been handed out.
		Until(() => drawn() != null && PlayerSave.GetInt("GatchaAttempt") == 1, 10, "box opened");
		JsonNode box = JsonNode.Parse(drawn());
		for (int i = 0; i < 3; i++)
		{
			// The server's prizes are keyed "0", "1" and "2" and fill the first three inventory
			// cells in that order, with their counts.
			Assert.Equal(box[i.ToString()]["item"].ToString(), InventaryControll.GetCellName("InventaryBase_", i));
			Assert.Equal(int.Parse(box[i.ToString()]["count"].ToString()), InventaryControll.GetCellValue("InventaryBase_", i));
		}
		// 100 - 70 = 30, the box's price, taken both locally and on the server.
		Assert.Equal(70, EncriptValue.GetInt("Gold"));
		lock (server.State) Assert.Equal("70", server.State.Player("1000").Get("Gold"));
	}

	[Fact]
	public void AVideoBoxIsFreeAndTheNextVideoWaitsForTheServersTimer()
	{
		Menu(p => p.Values["Gold"] = "100");
		GatchaController gatcha = GatchaController.instance;
		GameObject video = Field<GameObject[]>(gatcha, "buttonsVideo")[0];
		// The video button shows only once the server's timer allows a video.
		Until(() => video.activeSelf, 5, "video offered");
		Func<string> drawn = Record("/Replica/Gatcha/getItem.php");
		gatcha.WacthVideo(1);
		Until(() => drawn() != null && PlayerSave.GetInt("GatchaAttempt") == 1, 10, "box opened");
		// The draw request is marked as a video, and no gold is taken.
		Assert.Equal("true", Last("/Replica/Gatcha/getItem.php")["video"]);
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
		JsonNode box = JsonNode.Parse(drawn());
		for (int i = 0; i < 3; i++)
		{
			JsonNode prize = box[i.ToString()];
			// Each prize that is not a decal sets a flag keyed by the prize's item and count.
			if (prize["type"].ToString() != "decal")
				Assert.Equal(1, PlayerSave.GetInt("TextureShow" + prize["item"] + prize["count"]));
		}
		Engine.Run(2);
		// After the video the button hides until the server's timer ends.
		Assert.False(video.activeSelf);
		lock (server.State)
		{
			long end = server.State.Player("1000").Timers["SlotAds"];
			// The server set the SlotAds timer about an hour ahead (3500 to 3600 s).
			Assert.InRange(end - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 3500, 3600);
			// The timer is moved to 2 s ahead so the test need not wait an hour. GetAll then
			// re-reads the timers, and the button comes back.
			server.State.Player("1000").Timers["SlotAds"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
		}
		ServerTimer.GetAll("1000");
		Until(() => video.activeSelf, 10, "video offered again");
	}

	[Fact]
	public void ABoxTheGoldDoesNotCoverIsRefused()
	{
		// 20 gold is short of the box's 30.
		Menu(p => p.Values["Gold"] = "20");
		GatchaController.instance.OpenBox(0);
		Engine.Run(2);
		Assert.True(UIMenu.instance.goldShopPanel.activeSelf);
		Assert.Equal(0, Requests("/Replica/Gatcha/getItem.php"));
		// The server's count decides when the game's is out of date.
		EncriptValue.SetInt("Gold", 50);
		GatchaController.instance.OpenBox(0);
		Until(() => PanelOk.text == LocalizationManager.GetWord("ErrorPurchase"), 10, "refused");
		Assert.Equal(0, PlayerSave.GetInt("GatchaAttempt"));
		Assert.Equal("", InventaryControll.GetCellName("InventaryBase_", 0));
	}

	[Fact]
	public void TheDailyShopSellsACardForPoints()
	{
		Menu(p => p.Values["BPoints"] = "100");
		UIMenu.OpenShop(UIMenu.ShopPanel.EveryDay);
		EveryDayShop shop = EveryDayShop.instance;
		shop.Open();
		// The shop counts as loaded once the points text shows the seeded 100.
		Until(() => Field<Text>(shop, "myPoints").text == "100", 10, "shop loaded");
		// The card is the fourth entry of the shop's loaded data.
		LitJson.JsonData card = Field<LitJson.JsonData>(shop, "jd")["data"][3];
		// Price is (count + 1) * 10; for example, a count of 2 costs 30 points.
		int price = (int.Parse(card["count"].ToString()) + 1) * 10;
		shop.Buy(3);
		Until(() => PanelOk.text == LocalizationManager.GetWord("YouBuyItem"), 10, "bought");
		Assert.Equal(100 - price, shop.MyPoints());
		lock (server.State) Assert.Equal((100 - price).ToString(), server.State.Player("1000").Get("BPoints"));
		// The bought card sets a flag keyed by its item and count.
		Assert.Equal(1, PlayerSave.GetInt("Card_" + card["item"] + "_" + card["count"]));
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndGrantsNothing()
	{
		Menu(p => { p.Values["Gold"] = "100"; p.Values["Crypto"] = "1000"; p.Values["CryptoSafe"] = "100000"; });
		Purhaser shop = Purhaser.instance;
		// A full safe box offers itself on entry.
		Assert.True(shop.panelOfferSafebox.activeSelf);
		ShopLevel.instance.Buy(2);
		shop.PackBuy(7);
		shop.KitJunior();
		shop.BuySafeBox();
		shop.BuySalePack();
		Engine.Run(2);
		// One PaymentDeclined failure is logged for each of the five purchases.
		Assert.Equal(5, log.Count(l => l.StartsWith("OnPurchaseFailed: FAIL.") && l.EndsWith("PaymentDeclined")));
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
		Assert.Equal(1000, EncriptValue.GetInt("Crypto"));
		Assert.Equal(0, PlayerSave.GetInt("KitJunior"));
		// The safe box still shows its crypto, so it was not emptied.
		Assert.Equal("100000", shop.cryptoSafeBox.text);
		Assert.Equal(0, Requests("/Replica/ProfilePlayer/Stat/setPurchase.php"));
	}

	[Fact]
	public void TheStartProgramRefusesATapThatMakesAPurchasePay()
	{
		Menu(p => p.Values["Gold"] = "100");
		// The tap program may not queue a payment. The host refuses that call, so the Buy that
		// follows is declined like an unpaid one.
		Taps.Run(new[] { "Billing.PayNext('receipt')", "ShopLevel.Buy(1)" }, 30);
		Assert.Contains("[host] refused Billing.PayNext('receipt'): only a test's own call makes a purchase pay", log);
		Assert.Contains(log, l => l.StartsWith("OnPurchaseFailed: FAIL.") && l.EndsWith("PaymentDeclined"));
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
	}

	[Fact]
	public void APaidPurchaseWhoseReceiptFailsTheGamesCheckIsRefused()
	{
		Menu(p => p.Values["Gold"] = "100");
		// PayNext makes the next purchase pay with this receipt. The billing reports it paid, but
		// the game's own receipt check must still refuse it.
		Billing.PayNext(Receipt(Purhaser.kProduct_gold_1));
		ShopLevel.instance.Buy(1);
		Until(() => PanelOk.text == LocalizationManager.GetWord("FakePurchase"), 5, "refused");
		Assert.Contains(log, l => l == "[billing] purchase of " + Purhaser.kProduct_gold_1 + " paid");
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
		// A refused receipt adds to the FakePurchase count and is reported to the server's
		// Stat_TryHack. No purchase stat is sent.
		Assert.Equal(1, PlayerSave.GetInt("FakePurchase"));
		Until(() => { lock (server.State) return server.State.Player("1000").Get("Stat_TryHack") == "1"; }, 5, "attempt reported");
		Assert.Equal(0, Requests("/Replica/ProfilePlayer/Stat/setPurchase.php"));
	}

	[Fact]
	public void TheFourthRefusedReceiptReportsTheBan()
	{
		Menu();
		for (int i = 0; i < 4; i++)
		{
			// Checked before each attempt, so the report must come after the fourth refusal and
			// not sooner.
			Assert.Equal(0, Requests("/Replica/ProfilePlayer/setBan.php"));
			Billing.PayNext(Receipt(Purhaser.kProduct_crypto_1));
			Purhaser.instance.PackBuy(6);
			// Half a second lets each refusal be handled before the next purchase starts.
			Engine.Run(0.5f);
		}
		Until(() => Requests("/Replica/ProfilePlayer/setBan.php") == 1, 5, "ban report");
		Assert.Equal("Shop", Last("/Replica/ProfilePlayer/setBan.php")["Type"]);
		// After the report the game returns to the loading scene, and the server marks the player
		// banned.
		Until(() => Engine.ActiveScene == "load", 10, "back to the loading scene");
		lock (server.State) Assert.Equal("true", server.State.Player("1000").Ban);
	}

	[Fact]
	public void ASaleRunsOnItsDayAndTheNextIsSetTenDaysOn()
	{
		// TimeDiscount set to today's day of the year starts the sale on entry. TimeDiscountNum is
		// the gap in days to the next sale.
		Menu(null, () => { PlayerSave.SetInt("TimeDiscount", DateTime.Now.DayOfYear); PlayerSave.SetInt("TimeDiscountNum", 10); });
		Discount sale = Find<Discount>();
		Assert.Equal(1, PlayerSave.GetInt("Discount"));
		// TimeSale holds the day of the month on which the sale ends, here tomorrow.
		Assert.Equal(DateTime.Now.Day + 1, PlayerSave.GetInt("TimeSale"));
		Assert.True(Field<GameObject[]>(sale, "saleOpen")[0].activeSelf);
		Assert.EndsWith(LocalizationManager.GetWord("s"), Field<Text>(sale, "timerText").text);
		// The sale's day is over.
		PlayerSave.SetInt("TimeSale", DateTime.Now.Day);
		Engine.Run(1.5f);
		Assert.Equal(0, PlayerSave.GetInt("Discount"));
		// The sale ends within about a second, and the next one is set for today's day of the year
		// plus TimeDiscountNum (10).
		Assert.Equal(DateTime.Now.DayOfYear + 10, PlayerSave.GetInt("TimeDiscount"));
		Assert.True(Field<GameObject[]>(sale, "saleClose")[0].activeSelf);
	}

	[Fact]
	public void ASpendWaitsForTheInternetCheckAndStopsWithoutIt()
	{
		Menu(p => p.Values["Gold"] = "100");
		// A good check holds for a minute.
		Engine.Run(61);
		// The server stops only after the check's minute has passed, so the next spend checks
		// again and fails.
		server.Stop();
		GatchaController.instance.OpenBox(0);
		Until(() => PanelOk.text == LocalizationManager.GetWord("NotConnection"), 30, "no connection");
		Engine.Run(2);
		// Without a connection the box is never requested and no gold is taken.
		Assert.Equal(0, Requests("/Replica/Gatcha/getItem.php"));
		Assert.Equal(100, EncriptValue.GetInt("Gold"));
	}

	/// <summary>A store receipt as the billing returns it: a purchase and a signature that no
	/// key of the game's made.</summary>
	static string Receipt(string product)
	{
		JsonObject purchase = new JsonObject { ["orderId"] = "GPA.0000", ["productId"] = product, ["purchaseState"] = 0, ["purchaseToken"] = "token" };
		// The purchase is embedded as a JSON string, and so is the payload in the outer object;
		// the signature is 256 bytes in Base64.
		JsonObject payload = new JsonObject { ["json"] = purchase.ToJsonString(), ["signature"] = Convert.ToBase64String(new byte[256]) };
		return new JsonObject { ["Store"] = "GooglePlay", ["TransactionID"] = "GPA.0000", ["Payload"] = payload.ToJsonString() }.ToJsonString();
	}

	/// <summary>Keeps the server stand-in's last answer on the path, as it drew it.</summary>
	Func<string> Record(string path)
	{
		// Stays null until the server first answers on the path. It is written inside the wrapper
		// and read under the same lock.
		string answer = null;
		lock (server.State)
		{
			Func<GameServer.Request, GameServer.Reply> handler = server.Paths[path];
			// The original handler still answers, so the game gets the same reply; only a UTF-8
			// copy of its body is kept.
			server.Paths[path] = r => { GameServer.Reply reply = handler(r); answer = Encoding.UTF8.GetString(reply.Body); return reply; };
		}
		return () => { lock (server.State) return answer; };
	}

	/// <summary>The black market open on a tab, its tiles shown.</summary>
	static BlackMarcket Market(int tab)
	{
		// Open comes before OpenType, and a second of run time lets the tab's tiles be built and
		// labelled.
		BlackMarcket.instance.Open();
		BlackMarcket.instance.OpenType(tab);
		Engine.Run(1);
		return BlackMarcket.instance;
	}

	/// <summary>
	/// First throws if the open tab has no tile of the type.
	/// </summary>
	static ItemBlackMarcket Tile(T type) { return BlackMarcket.instance.itemList.First(i => i.type == type); }

	static string Label(ItemBlackMarcket tile) { return Label(tile.button); }

	/// <summary>Buys a tile, and once its shipping runs, rushes it for gold.</summary>
	void Rush(BlackMarcket bm, ItemBlackMarcket tile)
	{
		Click(tile.button);
		bm.Buy();
		// Waits for the shipping to belong to this tile. The second click then lands on a shipping
		// tile, which pays gold to end it.
		Until(() => bm.shippingItem == bm.itemList.IndexOf(tile), 10, "shipping");
		Engine.Run(1);
		Click(tile.button);
	}

	/// <summary>
	/// Invokes the listeners directly, without pointer events or the button's interactable state.
	/// </summary>
	static void Click(GameObject button) { button.GetComponent<Button>().onClick.Invoke(); }
}
