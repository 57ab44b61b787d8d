/*
 * Drives the loot-box screen. A paid open checks the connection and gold, tints the box meshes for
 * the chosen type, shows the opening panel and asks the server for items. A free open does the
 * same at price 0 after a rewarded video. The server reply returns through AnswerServer, which
 * stores the attempt count, gold and crypto, fills each GatchaItem slot and runs the open
 * animation. The static instance is set in Awake and used by the network class, and static
 * videoFinish lets Start resume a free open whose video finished before this object started;
 * SetTimer and FinishTimer switch between the video buttons and the cooldown label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using NetworkAsync;
using UnityEngine.Analytics;
using System;
using NetworkAsync.Gatcha;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Api;

public class GatchaController : MonoBehaviour, IRewardedVideoAdListener {

	/// <summary>
	/// Set in Awake; the request coroutine and its error handler reach this object through it.
	/// </summary>
	public static GatchaController instance = null;

	/// <summary>
	/// Mirrors whether the cooldown timer is off (SetTimer stores !value); Open hides the buttons
	/// and timer only while it is false.
	/// </summary>
	bool video;
	public static bool videoFinish;
	/// <summary>
	/// Keeps the box type between WacthVideo and FinishVideo, because the ad callback arrives later
	/// and carries no type.
	/// </summary>
	public static int typeContainer;//button container

	[SerializeField] Text priceText;
	[SerializeField] Text priceTextCosmetics;
	[SerializeField] Text timerFreeText;
	[SerializeField] GameObject[] buttonsVideo;


	/// <summary>
	/// priceOpen applies to box type 0 and priceOpenCosmetics to every other type, both on the
	/// labels and in the request.
	/// </summary>
	[SerializeField] int priceOpen= 30;
	[SerializeField] int priceOpenCosmetics = 35;

	[Space (20), SerializeField] Animator _animBox;
	[SerializeField] ParticleSystem particle;
	[SerializeField] GameObject panelOpenBox;
	[SerializeField] GameObject panelOpen;



	[SerializeField] GatchaItem[] item;
	public Color[] colorCategory;

	[SerializeField] MeshRenderer[] meshBox;
	[SerializeField] Material[] matBox;

	[Space(20), SerializeField]GameObject panelAward;
	[SerializeField] Image imgContainer;
	[SerializeField] Sprite[] imgsContainer;
	int typeAward;

	void Awake(){ instance = this; }

	void Start ()
    {
        timerFreeText.text = "...";
        // If a video finished before Start ran, the free open starts now.
        if (videoFinish) FinishVideo();
		priceText.text = priceOpen.ToString();
		priceTextCosmetics.text = priceOpenCosmetics.ToString();
	}

	public void Open(){
		if(!video){
			ButtonsVideoActive(false);
			timerFreeText.transform.parent.gameObject.SetActive(false);
			timerFreeText.text = "...";
		}
	}

	public void OpenInfo(int value){
	}

	public void OpenBox(int value){
		// Only type 0 needs a free "InventaryBase_" cell; other types skip this check.
		if(value == 0 && !InventaryControll.ChecFreeCell("InventaryBase_")){
			PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
			return;
		}
		// Connect starts the check; the coroutine waits on CheckInternet.load before reading
		// CheckInternet.connect.
		CheckInternet.Connect(true);
		StartCoroutine(_Open(value, value == 0 ? priceOpen : priceOpenCosmetics));
	}

	IEnumerator _Open(int value, int price){
		while(CheckInternet.load) yield return null;
		if(!CheckInternet.connect) yield break;

		// Example: with 20 gold and a type-0 price of 30, 20 - 30 < 0, so the gold shop opens and
		// no request is sent. Gold is not deducted here; AnswerServer sets the balance the server
		// returns.
		if(EncriptValue.GetInt("Gold") - (value == 0 ? priceOpen : priceOpenCosmetics) < 0){
			UIMenu.OpenShop(UIMenu.ShopPanel.Gold);
			yield break;
		}

		// matBox is indexed by box type, so it needs an entry for every type passed in.
		for(int i = 0; i < meshBox.Length; i++){
			meshBox[i].material = matBox[value];
		}
		panelOpenBox.SetActive(true);

		//call function server
		NetworkAsync.Gatcha.Gatcha.OpenBox(PlayerSave.GetString("PlayerID"), PlayerSave.GetInt("GatchaAttempt"), false, value, price);

		// Runs the particles at 20x for 0.1 s, then drops them to 1.5x for the rest of the
		// opening.
		var main = particle.main;
		main.simulationSpeed = 20;
		yield return new WaitForSeconds(0.1f);
		main.simulationSpeed = 1.5f;
	}

	public void OpenFree(int value){
		CheckInternet.Connect(true);
		StartCoroutine(_OpenFree(value));
	}

	/// <summary>
	/// Opens the type that Award last stored.
	/// </summary>
	public void OpenFree(){
		CheckInternet.Connect(true);
		StartCoroutine(_OpenFree(typeAward));
	}

	/// <summary>
	/// Unlike the paid path, the box is tinted and the panel shown before the connection wait, and
	/// there is no inventory or gold check.
	/// </summary>
	IEnumerator _OpenFree(int value){

				for(int i = 0; i < meshBox.Length; i++){
					meshBox[i].material = matBox[value];

				}

				panelOpenBox.SetActive(true);
				while(CheckInternet.load) yield return null;
				if(!CheckInternet.connect) yield break;

				//call function server
				NetworkAsync.Gatcha.Gatcha.OpenBox(PlayerSave.GetString("PlayerID"), PlayerSave.GetInt("GatchaAttempt"), true, value, 0);

				var main = particle.main;
				main.simulationSpeed = 20;
				yield return new WaitForSeconds(0.1f);
				main.simulationSpeed = 1.5f;
	}

	/// <summary>
	/// Expects "attempt", "gold", "crypto" and one entry per slot keyed "0", "1" and so on. This
	/// runs inside the request's try block, so a missing or non-numeric value ends in the
	/// purchase-error panel.
	/// </summary>
	public void AnswerServer(JsonData jd){

		PlayerSave.SetInt("GatchaAttempt", int.Parse(jd["attempt"].ToString()), true);
		EncriptValue.SetInt("Gold", int.Parse(jd["gold"].ToString()));
		EncriptValue.SetInt("Crypto", int.Parse(jd["crypto"].ToString()));
		UIMenu.GetCrypto();
		UIMenu.GetGold();
		
		for(int i = 0; i < item.Length; i++){
			item[i].Set(jd[i.ToString()], colorCategory);

		}
		StartCoroutine(_OpenBox());
	}

	/// <summary>
	/// Waits 1 s, fires the "open" trigger, shows the result panel 0.7 s later, then saves player
	/// data after another 0.7 s.
	/// </summary>
	IEnumerator _OpenBox(){
		yield return new WaitForSeconds(1f);
		_animBox.SetTrigger("open");
		yield return new WaitForSeconds(0.7f);
		panelOpen.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		PlayerSave.Save(true);
	}

	/// <summary>
	/// Also called by Gatcha.CloseError to dismiss the opening panel after a failed request.
	/// </summary>
	public void Ok(){
		panelOpen.SetActive(false);
		panelOpenBox.GetComponent<AnimationMenu>().Close();
	}


	public void EndAnimSlot(int value){
		item[value].EndAnim();
	}

	/// <summary>
	/// Maps a drone type to its texture name prefix and returns an empty string for unknown types;
	/// Drone below accepts exactly the same seven types.
	/// </summary>
	public static string NameTextureDrone(string _type){
		string black = string.Empty;
		if(_type == "bomb") black = "dron_bom_";
		if(_type == "electro") black = "dron_electronic_";
		if(_type == "guard") black = "dron_shield_";
		if(_type == "gun") black = "dron_weapons_";
		if(_type == "hack") black = "dron_cracker_";
		if(_type == "loot") black = "dron_lut_";
		if(_type == "scan") black = "dron_stels_";

		return black;
	}
	public static bool Drone(string _type){
		//gun,bomb,scan,guard,hack,electro,loot
		return _type == "gun" || _type == "bomb" || _type == "scan" || _type == "guard" || _type == "hack" || _type == "electro" || _type == "loot";
	}

	//Award
	public void Award(int value){
		// typeAward picks the container sprite and is the type the parameterless OpenFree opens.
		typeAward = value;
		panelAward.SetActive(true);
		imgContainer.sprite = imgsContainer[typeAward];

	}
	void ButtonsVideoActive(bool value){
		for(int i = 0; i < buttonsVideo.Length; i++) buttonsVideo[i].SetActive(value);
	}
	/// <summary>
	/// Type 0 gets the same free-cell check as a paid open. In the editor no ad is shown and
	/// FinishVideo runs at once.
	/// </summary>
	public void WacthVideo(int value){
		if(value == 0 && !InventaryControll.ChecFreeCell("InventaryBase_")){
			PanelOk.Open(LocalizationManager.GetWord("NotFreeCell"));
			return;
		}
		typeContainer = value;

		// Analytics
		Analytics.CustomEvent("Open box: Watch video type - " + value, new Dictionary<string, object>());

		if(!Application.isEditor){
			Appodeal.setRewardedVideoCallbacks(this);
			Appodeal.show(Appodeal.REWARDED_VIDEO);

			ButtonsVideoActive(false);
		} else FinishVideo();
	}

	void FinishVideo(){
		// Starts the server-side ad cooldown: 1 in the editor and 60 on devices, in whatever unit
		// ServerTimer uses.
		ServerTimer.Set(PlayerSave.GetString("PlayerID"), Application.isEditor ? 1 : 60, ServerTimer.Type.SlotAds, 0, true);
		ButtonsVideoActive(false);

		timerFreeText.transform.parent.gameObject.SetActive(true);
		// Cleared before opening so that Start does not open the box a second time.
		videoFinish = false;
		StartCoroutine(_OpenFree(typeContainer));
	}

	public void SetTimer(string _text, bool value){
		timerFreeText.text = _text;
		// Video buttons show only while the timer is off and, on devices, a rewarded video is
		// loaded.
		ButtonsVideoActive(!Application.isEditor ? !value && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) : !value);
		timerFreeText.transform.parent.gameObject.SetActive(value);
		video = !value;
	}

	public void FinishTimer(){
		ButtonsVideoActive(!Application.isEditor ? Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) : true);
		timerFreeText.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Adds a 0.3 s delay after the ad closes before the free open starts.
	/// </summary>
	IEnumerator _Finish(){
		yield return new WaitForSeconds(0.3f);
		FinishVideo();
	}

	#region Apedeal
	public void onRewardedVideoLoaded(bool loaded){
		print("appodeal callback Video loaded free coins ");
	}

	public void onRewardedVideoFailedToLoad(){
		print(" appodeal callback Video failed free coins");
	}

	public void onRewardedVideoShown() {
		print("appodeal callback Video shown free coins");
	}

	/// <summary>
	/// Only a fully watched video (finish true) grants the free open; a closed, unfinished video
	/// does nothing.
	/// </summary>
	public void onRewardedVideoClosed(bool finish){
		print("appodeal callback Video closed free: " + finish);
		
		if(finish){
			videoFinish = true;
			StartCoroutine(_Finish());
		}
	}

	public void onRewardedVideoFinished(double amount, string name) {
		print("Reward: " + amount + " " + name);
	}
	#endregion
}
