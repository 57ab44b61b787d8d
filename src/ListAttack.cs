/*
 * Lists attacks from server JSON. _Start must run before Open: it stores the data and shows the
 * "new" marker when view_attack is "1". Open destroys earlier entries, resets the profile flag if
 * the marker was showing, logs an analytics event and starts SetList.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ListAttack : MonoBehaviour
{
	public static ListAttack instance;
	[SerializeField] private GameObject panelAttack;
	[SerializeField] private GameObject imgLoad;
	[SerializeField] private GameObject panel;
	[SerializeField] private GameObject prefab;
	[SerializeField] private GameObject imgNew;
	[SerializeField] private Transform _parent;
	[SerializeField] private ScrollRect scrollrect;
	private JsonData data;
	private List<GameObject> objList = new List<GameObject>();

	private void Awake()
	{
		instance = this;
	}

	public void _Start(JsonData jd)
	{
		data = jd;
		if(jd["view_attack"].ToString() == "1")
		{
			imgNew.SetActive(true);
		}
	}

	public void Open()
	{
		panelAttack.SetActive(true);
		imgLoad.SetActive(true);
		panel.SetActive(false);

		for (int a = 0; a < objList.Count; a++)
		{
			Destroy(objList[a]);
		}

		if(imgNew.activeSelf)
		{
			NetworkAsync.Profile.ProfilePlayer.Set("ViewAttack", "0");
		}

		objList.Clear();

		imgNew.SetActive(false);

		Analytics.CustomEvent("Open list attack", new Dictionary<string, object>());
		StartCoroutine(SetList());
		TutorialMainMenu.instance.OpenListAttack();
	}

	private IEnumerator SetList()
	{
		yield return new WaitForSeconds(0.2f);
		panel.SetActive(true);
		imgLoad.SetActive(false);
		if (data["attack"].Count > 0)
		{
			// Iterates from the last entry to the first, so the final JSON entry appears at the
			// top, and each entry appears 0.1 s after the previous one.
			for (int a = data["attack"].Count-1; a >= 0; a--)
			{
				GameObject obj = Instantiate(prefab, _parent);
				obj.GetComponent<PanelAttack>().Set(
								data["attack"][a]["id"].ToString(),
								data["attack"][a]["name"].ToString(),
								data["attack"][a]["name_alliance"].ToString(),
								data["attack"][a]["info"].ToString(),
								data["attack"][a]["crypto"].ToString(),
								data["attack"][a]["status"].ToString(),
								data["attack"][a]["attack"].ToString());
				objList.Add(obj);
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}
