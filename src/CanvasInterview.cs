/*
 * Runs a one-question star-rating feedback popup. Set fills the localized texts for a numbered
 * question and shows the star panel. SetRaiting colours the star buttons up to the one tapped. Ok
 * sends the question and rating to Unity Analytics, records that the question was answered and
 * destroys the popup. Opening the popup and declining it each send their own analytics event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class CanvasInterview : MonoBehaviour
{
    [SerializeField]
    private Color defaultColor, clickedColor;
    [SerializeField]
    private Text textLabel, textQuestion, textThank;
    [SerializeField]
    private Image[] buttons;
    private int raiting;
    private int questionId;
    [SerializeField]
    private GameObject panelStar;
    [SerializeField]
    private GameObject panelThanck;
    [SerializeField]
    private GameObject buttonOk;
    [SerializeField]
    private AnimationMenu close;

    public void Set(int idQuestion)
    {
        textQuestion.text = LocalizationManager.GetWord("Feedback_"+ idQuestion);
        textLabel.text = LocalizationManager.GetWord("LabelQuestion");
        SetColor(defaultColor);
        questionId = idQuestion;
        panelStar.SetActive(true);
        panelThanck.SetActive(false);
        textThank.text = LocalizationManager.GetWord("ThankYou");

        Analytics.CustomEvent("Feedback: Open panel", new Dictionary<string, object>());
    }

    void SetColor(Color _color)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].color = _color;
        }
    }

    /// <summary>
    /// value is the zero-based star index, so value 2 stores raiting 3 and colours buttons 0 to 2.
    /// All buttons are reset first, so picking a lower star clears the higher ones.
    /// </summary>
    public void SetRaiting(int value)
    {
        SetColor(defaultColor);
        raiting = value+ 1;

        for (int i = 0; i < value + 1; i++)
        {
            buttons[i].color = clickedColor;
        }
    }

    public void Ok()
    {
        Analytics.CustomEvent("Feedback: yes", new Dictionary<string, object> { { "question", questionId }, { "rating", raiting } });
        panelStar.SetActive(false);
        panelThanck.SetActive(true);
        StartCoroutine(_SET());
        buttonOk.SetActive(false);
        // A Feedback_ key of 1 makes Interview skip this question on later random picks.
        PlayerSave.SetInt("Feedback_" + questionId, 1, true);

        AudioManager.Play("Button");
    }

    IEnumerator _SET()
    {
        yield return new WaitForSeconds(0.01f);

        // The popup object is destroyed 0.01 s after Ok.
        Destroy(gameObject);
    }

    public void Close()
    {
        Analytics.CustomEvent("Feedback: no", new Dictionary<string, object>());
    }
}
