/*
 * Plays a story intro as typewriter text. Start shows the first localized line, waits
 * timeFirstText seconds, then types Story_1. Each finished line reveals the button and advances
 * current, so Next types Story_2 to Story_4 in turn. After that, Next saves the StoryStart flag
 * and shows the loading image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TextEffect : MonoBehaviour
{
	[SerializeField] private Text textUI;
	[SerializeField] private Text text;
	[SerializeField] private GameObject button;
	[SerializeField] private GameObject imgLoad;
	[SerializeField] private float speed = 0.05f;
	[SerializeField] private float timeFirstText = 2f;
	private AudioSource _audio;
	private int current = 1;
	[HideInInspector] public bool isPaused = false;

	private void Awake()
	{
		_audio = GetComponent<AudioSource>();
		_audio.mute = true;
		textUI.text = string.Empty;
	}

	IEnumerator Start()
	{
		isPaused = true;
		button.SetActive(false);
		text.text = LocalizationManager.GetWord("Story_0");
		yield return new WaitForSeconds(timeFirstText);
		StartCoroutine(showText(LocalizationManager.GetWord("Story_1")));
	}


	public IEnumerator showText(string text)
	{
		_audio.mute = false;
		button.SetActive(false);

		// The loop runs to Length inclusive so the last Substring is the whole string; for example
		// "Hi" shows "", "H", then "Hi".
		for (int i = 0; i <= text.Length; i++)
		{
			_audio.Play();
			textUI.text = text.Substring(0, i);
			yield return new WaitForSeconds(speed);
		}

		button.SetActive(true);
		// This runs only after typing finishes, so current is then the index of the line Next
		// should show. After Story_1 it is 2.
		current += 1;
	}

	public void Next(GameObject obj)
	{
		if (current <= 4)
		{
			StartCoroutine(showText(LocalizationManager.GetWord("Story_" + current)));
		}
		else
		{
			PlayerSave.SetInt("StoryStart", 1, true);
			print("Load next");
			isPaused = false;
			obj.SetActive(false);
			imgLoad.SetActive(true);
		}

		AudioManager.Play("Button");
	}
}
