/*
 * Runs the hacking mini-game. A point moves across a row of lines while a zone slides up and down
 * each line. Moving onto a middle line while its zone covers the point's height is a loss, and
 * reaching the last line completes the hack. Zone positions, speeds, directions and the current
 * line live on the HackingObj, so an object can be reopened in the state it was left in. Set
 * stores the object and starts movement 0.3 seconds later. Hacking receives Lose and Finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HackingGameController : MonoBehaviour 
{
	public static HackingGameController instance;
	[SerializeField] private RectTransform[] lines;
	private HackingObj hackingObj;
	[SerializeField] private RectTransform point;
	public float speed = 150;
	private float lineHeight;
	private bool move;

	private List<RectTransform> zones = new List<RectTransform>();

	private void Awake() {
		instance = this;
	}

	public void _Start()
	{
		speed = Improvement.GetData("SpeedHackingGame");
		// The tutorial runs the zones at half speed.
		speed = (!TutorialGame.Tutorial.Check()) ? speed : speed / 2f;
		zones.Clear();
		for(int i = 0; i < lines.Length; i++)
		{
			zones.Add(lines[i].transform.Find("Zone").GetComponent<RectTransform>());
		}
		// Zones stay between plus and minus half of this height, taken from the first line.
		lineHeight = lines[0].sizeDelta.y;
	}

	public void SetDefault()
	{
		for(int i = 0; i < zones.Count; i++)
		{
			// A zero position means the zone was never placed, so it gets a random height once;
			// later openings reuse the stored one.
			if(hackingObj.posZones[i] == Vector3.zero)
			{
				hackingObj.posZones[i] = new Vector3(0, Random.Range(-(lineHeight / 2), lineHeight / 2), 0);
			}
			zones[i].localPosition = hackingObj.posZones[i];
			zones[i].sizeDelta = new Vector2(zones[i].sizeDelta.x, hackingObj.heightZone);
		}
	}

	public void Set(HackingObj obj)
	{
		hackingObj = obj;
		// Places the point on the object's current line, stepping back one when the stored index
		// exceeds the line count.
		SetParent(lines[(obj.currentLine > lines.Length) ? obj.currentLine - 1 : obj.currentLine]);
		StartCoroutine(_Set());
	}

	IEnumerator _Set() {
		yield return new WaitForSeconds(0.3f);
		if(!hackingObj.hacked) {
			move = true;
		}
	}

	public void Close()
	{
		move = false;
	}

	private void SetParent(RectTransform _parent)
	{
		point.SetParent(_parent);
		point.localPosition = new Vector2(0, point.localPosition.y);
	}

	

	public void Click(bool right)
	{
		if(!move) return;
		if(hackingObj.lose) return;
		if(hackingObj.hacked) return;
		AudioManager.Play("Button");
		if(right) {
			// The index stops at the last line, and landing there finishes the hack at once.
			if(hackingObj.currentLine < lines.Length - 1)
			{
				hackingObj.currentLine ++;
			}
			if(hackingObj.currentLine < lines.Length) {
				SetParent(lines[hackingObj.currentLine]);
			}
			if(hackingObj.currentLine == lines.Length - 1)
			{
				HackingFinish();
			}
		}
		else {
			if(hackingObj.currentLine > 0) {
				hackingObj.currentLine --;
				SetParent(lines[hackingObj.currentLine]);
			}
		}
	}

	private void HackingFinish()
	{
		Hacking.instance.Finish();
		
	}

	public void Restart()
	{
		SetParent(lines[0]);
		hackingObj.lose = false;
		move = true;
		hackingObj.lose = false;
	}

	void Update()
	{
		if(!move) return;
		if(hackingObj.lose) return;
		if(hackingObj.hacked) return;
		for(int i = 0; i < zones.Count; i++)
		{
			// Each zone moves at its own speed from speedZone and flips direction once it passes
			// either half-height limit.
			zones[i].Translate(((hackingObj.upZone[i] == true) ? Vector3.up : -Vector3.up) * Time.deltaTime * hackingObj.speedZone[i]);
			if(zones[i].localPosition.y > lineHeight / 2)
			{
				hackingObj.upZone[i] = false;
			}
			else if(zones[i].localPosition.y < -(lineHeight / 2))
			{
				hackingObj.upZone[i] = true;
			}
			if(hackingObj.currentLine < lines.Length) {
				// A loss needs the point's height to fall inside the current line's zone band,
				// heightZone / 2 either side of its centre. The first and last lines never cause
				// one.
				if(point.localPosition.y < zones[hackingObj.currentLine].localPosition.y + hackingObj.heightZone / 2) {
					if(point.localPosition.y > zones[hackingObj.currentLine].localPosition.y - hackingObj.heightZone / 2
						&& hackingObj.currentLine != 0 && hackingObj.currentLine != lines.Length - 1)
					{
						Hacking.instance.Lose();
						// lose and move stop Update and Click until Restart clears them.
						hackingObj.lose = true;
						move = false;
					}
				}
			}
		}
	}
}
