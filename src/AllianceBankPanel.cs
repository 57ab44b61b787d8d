/*
 * Shows one alliance member's bank row: name, score, add/take counts, and one item cell per entry
 * in that member's "items" array, read from a JSON object keyed by member id. Set(jd, id, name)
 * zeroes the gauge, halts any earlier spawn and fills the labels, then _CreateItem spawns the
 * cells one per frame, caching each prefab in AllianceBank.instance.listItem and filling imgFull
 * as the cell count over AllianceBank.instance.maxCell. The id "other" gets blank score labels and
 * opens no profile.
 */
using LitJson;
using NetworkAsync.Alliance;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class AllianceBankPanel : MonoBehaviour
{
    [SerializeField]
    private Text namePlayer, score, takeAdd;
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private Transform parent;
    private string idPlayer;
    [SerializeField]
    private Image imgFull;

    private List<GameObject> objs = new List<GameObject>();

    public void Set(JsonData jd, string id, string name)
    {
        imgFull.fillAmount = 0;

        // A spawn still under way is stopped and the cells from a previous member are destroyed
        // before new ones are spawned, so objs only ever holds the current member's cells.
        StopAllCoroutines();
        ClearItem();
        namePlayer.text = name;
        idPlayer = id;
        if (id != "other")
        {
            // score_take is parsed with the invariant culture so "12.5" reads the same under any
            // device locale, then shown with one decimal: 12.345 becomes "12.3".
            score.text = LocalizationManager.GetWord("ScoreBank") + ": " + float.Parse(jd[id]["score_take"].ToString(), CultureInfo.InvariantCulture).ToString("F1");
            // Shows adds over takes: num_add 3 and num_take 1 read "3/1".
            takeAdd.text = LocalizationManager.GetWord("Add_Take") + "   " + jd[id]["num_add"] + "/" + jd[id]["num_take"];
        }
        else
        {
            score.text = string.Empty;
            takeAdd.text = string.Empty;
        }

        StartCoroutine(_CreateItem(jd));
    }

    /// <summary>
    /// Labels-only reset: the spawn coroutine keeps running and existing cells stay in objs until
    /// ClearItem is called.
    /// </summary>
    public void Set(string id, string name)
    {
        imgFull.fillAmount = 0;

        namePlayer.text = name;
        idPlayer = id;

        score.text = string.Empty;
        takeAdd.text = string.Empty;
    }

    IEnumerator _CreateItem(JsonData jd)
    {
        // An empty object spawns nothing, so the gauge keeps the zero that Set wrote.
        if (jd.Count == 0)
        {
            yield break;
        }

        //Nu exista concurenti
        if (jd.Count == 1)
        {
            // With a single entry, spawning stops unless JsonToValue.JsonNull reports true for
            // "other".
            if (!JsonToValue.JsonNull(jd, "other"))
            {
                yield break;
            }
        }

        // jd[idPlayer] must hold an "items" array; A is also the index handed to each
        // AllianceBankItem.
        for (int A = 0; A < jd[idPlayer]["items"].Count; A++)
        {
            string nameItem = jd[idPlayer]["items"][A]["id_item"].ToString();

            GameObject prefab = null;
            // Resources.Load runs only the first time an item id is seen; later cells reuse the
            // cached prefab.
            if (AllianceBank.instance.listItem.ContainsKey(nameItem))
            {
                prefab = AllianceBank.instance.listItem[nameItem];
            }
            else
            {
                prefab = Resources.Load("UI/ItemBank/" + nameItem) as GameObject;
                AllianceBank.instance.listItem.Add(nameItem, prefab);
            }

            GameObject obj = Instantiate(prefab, parent);

            obj.GetComponent<AllianceBankItem>().Set(int.Parse(jd[idPlayer]["items"][A]["number"].ToString(), CultureInfo.InvariantCulture), nameItem, A, idPlayer, jd[idPlayer]["items"][A]["score"].ToString());
            objs.Add(obj);

            // The gauge is the used cells over maxCell: 5 cells with maxCell 10 read 0.5.
            SetIndicatorFull(A + 1);
            // Spreads instantiation over frames, so a Set call arriving midway stops the loop
            // between cells.
            yield return new WaitForEndOfFrame();
        }
        // Runs only after every cell exists; 1 scrolls the strip to its right end.
        scroll.horizontalNormalizedPosition = 1;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but objs is emptied at once, so CountCell
    /// returns 0 right away.
    /// </summary>
    public void ClearItem()
    {
        for (int A = 0; A < objs.Count; A++)
        {
            Destroy(objs[A]);
        }
        objs.Clear();
    }

    public void OpenProfile()
    {
        if (idPlayer == "other")
        {
            return;
        }
        AllianceControll.instance.OpenProfilePlayer(idPlayer);
    }

    public int CountCell()
    {
        return objs.Count;
    }

    private void SetIndicatorFull(int value)
    {
        if (imgFull != null)
        {
            // value is the number of cells spawned so far, so the third of ten cells reads 0.3.
            imgFull.fillAmount = (float)value / AllianceBank.instance.maxCell;
        }
    }
}
