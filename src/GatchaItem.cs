/*
 * Builds one lootbox reward slot from a JSON reward record and grants that reward to the player.
 * Set resets the slot and colors it by the record's category, which also fixes the Crypto value of
 * a duplicate cosmetic. It then creates a visual for the reward kind and stores the reward: an
 * inventory cell, a flash buffer slot, VIP time, a shield or a decal counter. EndAnim must come
 * after Set, because its coroutine reads img, repeat and textRepeat.text. It plays the opening
 * sound, reveals the panel and visual after short delays, and pays out a duplicate's value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Reference;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GatchaItem : MonoBehaviour
{
	[SerializeField]
	private Transform parent;

	[SerializeField]
	private Image imgCategory;

	[SerializeField]
	private Image imgEffect;

	[SerializeField]
	private Image img512;

	private GameObject img;

	[SerializeField]
	private Text text;

	[SerializeField]
	private Text textRepeat;

	[SerializeField]
	private GameObject panelObject;

	[SerializeField]
	private Transform spawnDrone;

	[SerializeField]
	private Transform spawnEnemy;

	[SerializeField]
	private Transform spawnTurret;

	[SerializeField]
	private ParticleSystem _particle;

	/// <summary>
	/// Set to true by Repeat when this cosmetic was already owned, and cleared in _EndAnim once the
	/// refund is paid.
	/// </summary>
	private bool repeat;

	public void Set(JsonData jd, Color[] colors)
	{
		repeat = false;
		// The reward frame starts hidden and is shown again only for types accepted by Type.
		// _EndAnim uses this active state to choose its sound and whether to show panelObject.
		parent.transform.parent.gameObject.SetActive(false);
		panelObject.SetActive(false);
		// Removes the previous visual so a reused slot does not stack models or icons.
		if (img != null)
		{
			UnityEngine.Object.Destroy(img);
		}
		int num = 0;
		// If lang is not "no", the label is a localized word. Otherwise a VIP record shows its
		// count formatted by UtcToTime.Minute, and any other record shows the raw count.
		text.text = ((jd["lang"].ToString() != "no") ? LocalizationManager.GetWord(jd["lang"].ToString()) : ((!(jd["item"].ToString() == "VIP")) ? jd["count"].ToString() : UtcToTime.Minute(int.Parse(jd["count"].ToString()))));
		// num becomes the duplicate refund (1000, 2000 or 4000). For any other category string it
		// stays 0 and imgCategory keeps its previous color. colors needs at least three entries to
		// handle "premium".
		if (jd["category"].ToString() == "basic")
		{
			imgCategory.color = colors[0];
			num = 1000;
		}
		if (jd["category"].ToString() == "midlle")
		{
			imgCategory.color = colors[1];
			num = 2000;
		}
		if (jd["category"].ToString() == "premium")
		{
			imgCategory.color = colors[2];
			num = 4000;
		}
		textRepeat.gameObject.SetActive(false);
		imgEffect.color = imgCategory.color;
		// Inventory rewards show an icon with CallReference disabled and go into the first free
		// "InventaryBase_" cell. When no cell is free, only Item20 is kept elsewhere; other items
		// are not stored here.
		if (jd["type"].ToString() == "inventory")
		{
			img = InventaryControll.CreateItem(jd["item"].ToString(), parent);
			// The label is the count plus the TypeText suffix, so count "5" of Item20 shows "5K".
			// The flag passed is true only for Item20 and Item26.
			img.GetComponent<InventaryItem>().OnlyUpdateGatcha(jd["count"].ToString() + TypeText(jd["item"].ToString()), jd["item"].ToString() == "Item20" || jd["item"].ToString() == "Item26");
			img.GetComponent<CallReference>().enabled = false;
			if (InventaryControll.ChecFreeCell("InventaryBase_"))
			{
				InventaryControll.SetCell("InventaryBase_", InventaryControll.FreeCellNumber("InventaryBase_"), jd["item"].ToString(), int.Parse(jd["count"].ToString()), false);
			}
			else if (jd["item"].ToString() == "Item20")
			{
				// flag lets only the first of the ten BufferFlashData_ slots that hold 0 take the
				// count. If all ten are non-zero, nothing is stored.
				bool flag = true;
				for (int i = 0; i < 10; i++)
				{
					if (PlayerSave.GetInt("BufferFlashData_" + i, false) == 0 && flag)
					{
						PlayerSave.SetInt("BufferFlashData_" + i, int.Parse(jd["count"].ToString()), false);
						flag = false;
					}
				}
			}
		}
		else if (jd["item"].ToString() == "VIP" || jd["item"].ToString() == "Shield")
		{
			// VIP and Shield are matched by item name whatever their type, unless the type is
			// inventory, which is checked first.
			img = UnityEngine.Object.Instantiate(Resources.Load("UI/Gatcha/" + jd["item"].ToString()), parent) as GameObject;
			if (jd["item"].ToString() == "VIP")
			{
				Vip.instance.SetVipAward(int.Parse(jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "Shield")
			{
				Shield.instance.SetShiled(jd["count"].ToString(), false);
			}
		}
		else if (jd["type"].ToString() == "icon")
		{
			// For icon_player, count is a player icon id; any other icon item reads count as an
			// alliance icon id.
			img = UnityEngine.Object.Instantiate(RuntimeResources.Load("UI/Gatcha/Icon"), parent);
			if (jd["item"].ToString() == "icon_player")
			{
				img.GetComponent<Image>().sprite = RuntimeResources.IconPlayer(jd["count"].ToString());
			}
			else
			{
				img.GetComponent<Image>().sprite = NetworkAsync.Alliance.AllianceUI.IconAlliance(jd["count"].ToString());
			}
			// Sibling index 1 puts the icon second among parent's children, which sets its UI draw
			// order.
			img.transform.SetSiblingIndex(1);
			Repeat(jd["item"].ToString(), jd["count"].ToString());
			// textRepeat carries the refund as text, and _EndAnim parses it back with int.Parse.
			textRepeat.text = num.ToString();
		}
		else if (jd["type"].ToString() == "texture")
		{
			// Each texture model is created hidden until _EndAnim, with its skin loaded by the
			// name in count. A drone goes under the child of spawnDrone named after the item, and
			// its asset names are lower-cased: item "X" with count "3" loads "drone_x_3".
			if (GatchaController.Drone(jd["item"].ToString()))
			{
				img = UnityEngine.Object.Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("drone_" + jd["item"].ToString().ToLower()), spawnDrone.transform.Find(jd["item"].ToString()));
				img.SetActive(false);
				img.GetComponent<UiDrone>().SetTexture(RuntimeResources.assets["drones_texture"].LoadAsset<Texture>("drone_" + jd["item"].ToString().ToLower() + "_" + jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "enemy")
			{
				img = UnityEngine.Object.Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("enemyui"), spawnEnemy.transform);
				img.SetActive(false);
				img.GetComponent<UIEnemy>().SetTexture(RuntimeResources.assets["enemy_texture"].LoadAsset<Texture>(jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "enemyBig")
			{
				img = UnityEngine.Object.Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("enemybigui"), spawnEnemy.transform);
				img.SetActive(false);
				img.GetComponent<UIEnemy>().SetTexture(RuntimeResources.assets["enemy_big_texture"].LoadAsset<Texture>(jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "turret")
			{
				img = UnityEngine.Object.Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("turretui"), spawnTurret.transform);
				img.SetActive(false);
				img.GetComponent<TurretUI>().SetTexture(RuntimeResources.assets["turret_riffle_texture"].LoadAsset<Texture>(jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "turretLaser")
			{
				img = UnityEngine.Object.Instantiate(RuntimeResources.assets["model_ui"].LoadAsset<GameObject>("turretlaserui"), spawnTurret.transform);
				img.SetActive(false);
				img.GetComponent<TurretUI>().SetTexture(RuntimeResources.assets["turret_laser_texture"].LoadAsset<Texture>(jd["count"].ToString()));
			}
			if (jd["item"].ToString() == "player")
			{
				// The player model shares the spawnEnemy anchor with the enemy models.
				img = UnityEngine.Object.Instantiate(RuntimeResources.Load("UI/ModelUI/PlayerUI"), spawnEnemy.transform);
				img.SetActive(false);
				img.GetComponent<PlayerUI>().SetTexture(RuntimeResources.assets["player_texture"].LoadAsset<Texture>(jd["count"].ToString()));
			}
			Repeat(jd["item"].ToString(), jd["count"].ToString());
			textRepeat.text = num.ToString();
		}
		else if (jd["type"].ToString() == "decal")
		{
			// The decal image is parented two levels above spawnDrone. Its per-decal counter is
			// incremented and the base save is written at once. Decals do not call Repeat, so they
			// never refund.
			img = UnityEngine.Object.Instantiate(RuntimeResources.Load("UI/DecalBase/Image512"), spawnDrone.transform.parent.transform.parent);
			img.SetActive(false);
			img.GetComponent<Image>().sprite = RuntimeResources.assets["decal_base"].LoadAsset<Sprite>(jd["count"].ToString());
			BaseSaveSystem.BaseSave.SetInt("TextureDecalBase" + jd["count"].ToString(), BaseSaveSystem.BaseSave.GetInt("TextureDecalBase" + jd["count"].ToString(), false) + 1, false);
			BaseSaveSystem.BaseSaveControl.Save();
		}
		else
		{
			// Any other reward loads a prefab named exactly after the item.
			img = UnityEngine.Object.Instantiate(RuntimeResources.Load("UI/Gatcha/" + jd["item"].ToString()), parent);
		}
		// Types in Type get their label moved lower and their frame shown now. Cosmetics raise the
		// label and tint the particles with the category color at 0.65 alpha.
		if (Type(jd["type"].ToString()))
		{
			text.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -85f);
			parent.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			text.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 180f);
			ParticleSystem.MainModule main = _particle.main;
			Color color = imgCategory.color;
			color.a = 0.65f;
			main.startColor = color;
		}
		// The event name is "Lootbox Item: <item>" for inventory rewards and "Lootbox Cosmetics:
		// <item>" for everything else.
		Analytics.CustomEvent("Lootbox " + ((jd["type"].ToString() == "inventory") ? "Item" : "Cosmetics") + ": " + jd["item"].ToString(), new Dictionary<string, object>());
	}

	/// <summary>
	/// The key is "TextureShow" + type + num. The first time a cosmetic appears, the key is stored
	/// as 1. Each later appearance shows the repeat label and arms the refund.
	/// </summary>
	private void Repeat(string type, string num)
	{
		if (PlayerSave.GetInt("TextureShow" + type + num, false) == 1)
		{
			textRepeat.gameObject.SetActive(true);
			repeat = true;
		}
		else
		{
			PlayerSave.SetInt("TextureShow" + type + num, 1, true);
		}
	}

	public void EndAnim()
	{
		StartCoroutine(_EndAnim());
	}

	/// <summary>
	/// An inactive frame means a cosmetic, which gets the long sound and, after 0.5 s, panelObject.
	/// At about 0.8 s the visual is activated and an enemy's gun animation is turned off. The
	/// refund is added to Crypto and the menu refreshed; clearing repeat stops a second EndAnim
	/// from paying twice.
	/// </summary>
	private IEnumerator _EndAnim()
	{
		if (!parent.transform.parent.gameObject.activeSelf)
		{
			AudioManager.Play("SlotOpen");
		}
		else
		{
			AudioManager.Play("SlotOpenShort");
		}
		yield return new WaitForSeconds(0.5f);
		if (!parent.transform.parent.gameObject.activeSelf)
		{
			panelObject.SetActive(true);
		}
		yield return new WaitForSeconds(0.3f);
		if (img != null)
		{
			img.SetActive(true);
			if (img.GetComponent<UIEnemy>() != null)
			{
				img.GetComponent<UIEnemy>().SetGunAnim(false);
			}
		}
		if (repeat)
		{
			EncriptValue.AddInt("Crypto", int.Parse(textRepeat.text));
			UIMenu.GetCrypto();
			UIMenu.instance.SetCrypto();
			repeat = false;
		}
	}

	/// <summary>
	/// Returns the count suffix: "K" for Item20, "%" for Item26, and empty for any other item.
	/// </summary>
	private string TypeText(string type)
	{
		string text = string.Empty;
		if (type == "Item20")
		{
			text = "K";
		}
		if (type == "Item26")
		{
			text = "%";
		}
		return text;
	}

	/// <summary>
	/// These type strings keep the reward frame visible; all others count as cosmetics that are
	/// revealed in _EndAnim.
	/// </summary>
	private bool Type(string _type)
	{
		return _type == "inventory" || _type == "money" || _type == "vip" || _type == "shield" || _type == "icon";
	}
}
