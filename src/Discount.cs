/*
 * Runs a timed sale from saved integers. On first run, Start schedules a sale seven days ahead and
 * sets the gap between later sales to 10 days. When the scheduled day of the year arrives and no
 * sale is active, SetSale starts one. Start swaps the sale and non-sale objects, and during a sale
 * ClockUpdate refreshes a countdown every real-time second. When the sale expires, it clears the
 * sale, schedules the next one TimeDiscountNum days ahead and reruns Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class Discount : MonoBehaviour
{
    private bool sale;
    [SerializeField] private GameObject[] saleOpen;
    [SerializeField] private GameObject[] saleClose;
    [SerializeField] private Text timerText;

    private System.DateTime _date;
    private System.TimeSpan timeSpan;
    void Start()
    {
        if (PlayerSave.GetInt("TimeDiscount") == 0)
        {
            PlayerSave.SetInt("TimeDiscount", System.DateTime.Now.DayOfYear + 7);
            PlayerSave.SetInt("TimeDiscountNum", 10);
        }
        if (PlayerSave.GetInt("TimeDiscount") <= System.DateTime.Now.DayOfYear)
        {
            if (PlayerSave.GetInt("Discount") == 0)
            {
                SetSale();
            }
        }
        sale = (PlayerSave.GetInt("Discount") == 1) ? true : false;
        for (int i = 0; i < saleOpen.Length; i++)
        {
            saleOpen[i].SetActive(sale);
        }
        for (int i = 0; i < saleClose.Length; i++)
        {
            saleClose[i].SetActive(!sale);
        }

        if (sale)
        {
            StartCoroutine(ClockUpdate());
        }
    }
    private IEnumerator ClockUpdate()
    {
        // The sale ends at midnight of the saved day in the current month; a saved day past the
        // month's length is a day of the next month.
        _date = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddDays(PlayerSave.GetInt("TimeSale") - 1);
        timeSpan = _date.Subtract(System.DateTime.Now);
        string _timer = string.Format("{0}" + LocalizationManager.GetWord("h") + " {1}" + LocalizationManager.GetWord("m") + " {2}" + LocalizationManager.GetWord("s"), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds); //updating the timer.
        // Under one hour, the countdown shows only minutes and seconds.
        if (timeSpan.Hours <= 0)
        {
            _timer = string.Format("{0}" + LocalizationManager.GetWord("m") + " {1}" + LocalizationManager.GetWord("s"), timeSpan.Minutes, timeSpan.Seconds); //updating the timer.
        }
        timerText.text = _timer;

        // This is true once the end time has passed.
        if (timeSpan.TotalMinutes < 0 && PlayerSave.GetInt("Discount") == 1)
        {
            PlayerSave.SetInt("Discount", 0);
            PlayerSave.SetInt("TimeDiscount", System.DateTime.Now.DayOfYear + PlayerSave.GetInt("TimeDiscountNum"));
            sale = false;
            PlayerSave.Save();

            // The next sale day is now in the future, so rerunning Start switches the objects to
            // their non-sale state.
            Start();
        }

        yield return new WaitForSecondsRealtime(1);
        if (sale)
        {
            StartCoroutine(ClockUpdate());
        }
    }
    public void SetSale()
    {
        Analytics.CustomEvent("Sale for player", new Dictionary<string, object>
        {
        });
        // The end day is tomorrow's day of the month. On the 14th it stores 15, which ClockUpdate
        // turns into midnight at the start of the 15th.
        PlayerSave.SetInt("TimeSale", System.DateTime.Now.Day + 1);
        PlayerSave.SetInt("Discount", 1);
        PlayerSave.Save();
    }
}
