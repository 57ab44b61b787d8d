/*
 * Drives the hacking mini-game panel for one HackingObj at a time and keeps that object's attempt
 * count, restart cost and hacked state up to date. _Start must run before Open, because it caches
 * the starting price, the HackingGameController and the restart button. The controller calls Lose
 * or Finish from its game loop. Restart charges gold outside the tutorials, and RestartVideo gives
 * one free restart per object after a completed rewarded video. Analytics events are labelled by
 * tutorial, mini tutorial or normal play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using NetworkAsync;

using UnityEngine.Analytics;
using System.Collections.Generic;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class Hacking : MonoBehaviour, IRewardedVideoAdListener
{
	public static Hacking instance;

	private HackingGameController hackingGame;
	/// <summary>
	/// Base restart price read once in _Start; GoldNext uses it as the cost after the first loss.
	/// </summary>
	private int hackingStart;
	[SerializeField] private GameObject panel;
	private HackingObj hackingObj;
	[SerializeField] private Text gold;
	[SerializeField] private Text crypto;
	[SerializeField] private Text info;
	[SerializeField] private Text goldAttempt;
	[SerializeField] private GameObject panelInfoAndCrypto;
	private GameObject buttonRestart;
	[SerializeField] private GameObject buttonVideo;

	private void Awake() {
		instance = this;
	}

	public void _Start()
	{
		hackingStart = (int) Improvement.GetData("HackingStart");
		hackingGame = GetComponent<HackingGameController>();
		// The restart button is taken to be the grandparent of its price text.
		buttonRestart = goldAttempt.transform.parent.transform.parent.gameObject;
		buttonVideo.SetActive(false);
	}

	public void Open(HackingObj obj)
	{
		panel.SetActive(true);
		hackingObj = obj;
		// Earned crypto and info are shown only once the object has been hacked.
		panelInfoAndCrypto.SetActive(hackingObj.hacked);
		crypto.text = hackingObj.crypto.ToString();
		info.text = hackingObj.info.ToString();
		UpdateGold();
		// The controller must receive the object before hackingObj.Set runs, because Set calls
		// SetDefault on the controller, which reads the controller's own object reference.
		hackingGame.Set(obj);
		hackingObj.Set(hackingGame.speed);
		goldAttempt.text = hackingObj.goldRestart.ToString();
		// With no losses yet there is nothing to restart, so the button stays hidden.
		if(hackingObj.attempt == 0)
		{
			buttonRestart.gameObject.SetActive(false);
		}
		onceHacking = true;
		if(TutorialGame.Tutorial.Check())
		{
			FirstTutorial.instance.OpenCC();
		}
		else if(TutorialGame.Tutorial.MiniTutorial()) {
			Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ":  Open hacking", new Dictionary<string, object> ());
		}
		else {
			Analytics.CustomEvent("Hacking: Open", new Dictionary<string, object> () {
				{ "Level", obj.level }
			});
		}
	}

	/// <summary>
	/// Set to false by the first Lose of a run, so repeated collision frames count only one lost
	/// attempt until Open or a restart sets it back to true.
	/// </summary>
	private bool onceHacking = true;

	public void Lose() {
		if(!onceHacking) return;
		AudioManager.Play("ErrorHacking");
		hackingObj.SetAttempt();
		// Cost rises with each loss: with hackingStart 50, the first loss costs 50, the second
		// 100, the third 200.
		hackingObj.goldRestart = (hackingObj.attempt == 0) ? 0 : GoldNext(hackingObj.attempt);
		goldAttempt.text = hackingObj.goldRestart.ToString();
		onceHacking = false;
		// Price label is hidden in both tutorial modes, where restarting is free.
		buttonRestart.transform.Find("Price").transform.gameObject.SetActive(!TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial());
		buttonRestart.gameObject.SetActive(true);
		if(TutorialGame.Tutorial.Check())
		{
			Analytics.CustomEvent("Tutorial scene 1: Lose hacking", new Dictionary<string, object> ());
		}
		else if(TutorialGame.Tutorial.MiniTutorial()) {
			Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ":  Lose hacking", new Dictionary<string, object> ());
		}
		else {
			Analytics.CustomEvent("Hacking: Lose", new Dictionary<string, object> () {
				{ "Level", hackingObj.level }
			});
		}
		// The video button is offered only when an ad is ready and this object has not yet used
		// its video restart.
		buttonVideo.SetActive(Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && hackingObj.onceVideo);
	}

	public void Finish()
	{
		// Finish can run once per object; its rewards are added to the level totals only the first
		// time.
		if(hackingObj.hacked) return;
		hackingObj.hacked = true;
		panelInfoAndCrypto.SetActive(true);
		crypto.text = hackingObj.crypto.ToString();
		info.text = hackingObj.info.ToString();
		GameControllInLevel.instance.CryptoLevel += hackingObj.crypto;
		GameControllInLevel.instance.InfoEncripted += hackingObj.info;
		hackingObj.Finish();
		AudioManager.Play("HackingTrue");
		LevelUI.instance.UpdateLevelAward();
		Teleport.instance.SetFinish();
		if(!TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial()) {
			Analytics.CustomEvent("Hacking: Finish", new Dictionary<string, object> () {
				{ "Level", hackingObj.level }
			});
		}
	}

	public void Restart() 
	{
		AudioManager.Play("Button");
		if(!TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial()) {
			// The gold check comes before the hacked check, and an unaffordable restart returns
			// silently.
			if(EncriptValue.GetInt("Gold") < hackingObj.goldRestart) return;	
		}
		if(hackingObj.hacked) return;
		onceHacking = true;
		// The run starts again from the first line, and SetStart re-applies the zone layout to the
		// controller.
		hackingObj.currentLine = 0;
		hackingGame.Restart();
		if(!TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial()) {
			EncriptValue.MinusInt("Gold", hackingObj.goldRestart);
			UpdateGold();
			NetworkAsync.Profile.ProfilePlayer.Set("Gold", EncriptValue.GetInt("Gold").ToString());	
			PlayerSave.Save();
		}
		buttonRestart.gameObject.SetActive(false);
		hackingObj.SetStart();
		if(TutorialGame.Tutorial.Check())
		{
			Analytics.CustomEvent("Tutorial scene 1: Restart hacking", new Dictionary<string, object> ());
		}
		else if(TutorialGame.Tutorial.MiniTutorial()) {
			Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ": Restart hacking", new Dictionary<string, object> ());
		}
		else {
			Analytics.CustomEvent("Hacking: Restart", new Dictionary<string, object> () {
				{ "Level", hackingObj.level }
			});
		}
	}

	public void RestartVideo() {
		if(hackingObj.hacked) return;
		onceHacking = true;
		hackingObj.currentLine = 0;
		hackingGame.Restart();
		// Nothing is charged here; the gold label is only refreshed.
		UpdateGold();
		buttonRestart.gameObject.SetActive(false);
		hackingObj.SetStart();
		Analytics.CustomEvent("Video restart: hacking", new Dictionary<string, object> ());
	}

	public void Close()
	{
		hackingGame.Close();
	}

	public void UpdateGold()
	{
		gold.text = EncriptValue.GetInt("Gold").ToString();
	}

	private int GoldNext(int currentGame) 
	{
		// Stays 0 for currentGame below 1. The result is also stored in buffer, so each later call
		// doubles the previous cost.
		var k = 0;
		if(currentGame == 1) {
			k = currentGame * hackingStart;
		}
		else if(currentGame >= 2) {
			k = 2 * hackingObj.buffer;
		}
		hackingObj.buffer = k;
		return k;
	}


	public void WatchVideo() {
		Appodeal.setRewardedVideoCallbacks(this);	
		Appodeal.show(Appodeal.REWARDED_VIDEO);	
		Analytics.CustomEvent("Watch video restart hacking", new Dictionary<string, object> ());
		buttonVideo.SetActive(false);
		// Used before the ad result is known, so an ad closed early still uses up the object's one
		// video.
		hackingObj.onceVideo = false;
	}


	public void onRewardedVideoLoaded (bool loaded) { MonoBehaviour.print("appodeal callback Video loaded free coins, video: "); }
	public void onRewardedVideoFailedToLoad() { MonoBehaviour.print(" appodeal callback Video failed free coins"); }
	public void onRewardedVideoShown() { MonoBehaviour.print("appodeal callback Video shown free coins"); }

	public void onRewardedVideoClosed(bool finish) { 
		MonoBehaviour.print("appodeal callback Video closed free: " + finish);
		// Restarts only when the video was watched to the end.
		if(finish) {
			StartCoroutine(_Finish());
		}
	}

	public void onRewardedVideoFinished(double amount, string name) { MonoBehaviour.print("Reward: " + amount +" " + name); }

	IEnumerator _Finish() {
		// Waits 0.3 seconds after the ad closes before restarting.
		yield return new WaitForSeconds(0.3f);
		buttonVideo.SetActive(false);
		RestartVideo();
	}
}
