/*
 * Drives one spawned tooltip panel: it fills in the text and shows the panel root four parents
 * above the text, can mirror that panel to the right side, or parents an arrow under a given
 * transform. Delayed showing and hiding run as coroutines on this object. Hiding destroys the
 * arrow, turns the Animator back on and passes the final close to the AnimationMenu component
 * through CloseDestroy. The overloads that take timeOpen count their close delay from the call, so
 * they close after timeOpen plus timeClose.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace TutorialGame{
    // Toltip
    public class TutObj : MonoBehaviour {
        public Text text;
        [SerializeField] private Transform arrowUI;
        public void Text(string _text, float timeClose)
        {
            // The panel root is the fourth ancestor of the text and is shown at once; a timeClose
            // of zero means the panel never closes by itself.
            text.transform.parent.transform.parent.transform.parent.transform.parent.gameObject.SetActive(true);
            text.text = _text;
            if (timeClose != 0)  StartCoroutine(_Close(timeClose));
        }
        public void Text(string _text, float timeOpen, float timeClose)
        {
            text.text = _text;
            GetComponent<Animator>().enabled = false;
            // The Animator stays off until _Open turns it back on and shows the root after
            // timeOpen seconds.
            StartCoroutine(_Open(timeOpen,text.transform.parent.transform.parent.transform.parent.transform.parent.gameObject));
            // The close delay counts from this call, e.g. timeOpen 1 and timeClose 3 close the
            // panel 4 seconds after it was opened.
            if (timeClose != 0) StartCoroutine(_Close(timeOpen + timeClose));
        }
        public void Right()
        {
            // Sets the third ancestor's Y angle to 180 and keeps its X and Z, then anchors it to
            // the middle of the right edge at height 50; the text gets its own local 180 turn,
            // which cancels the parent's flip for the text.
            text.transform.parent.transform.parent.transform.parent.transform.rotation = Quaternion.Euler(text.transform.parent.transform.parent.transform.parent.transform.eulerAngles.x, 180, text.transform.parent.transform.parent.transform.parent.transform.eulerAngles.z);
            RectTransform rect = text.transform.parent.transform.parent.transform.parent.GetComponent<RectTransform>();
            rect.anchorMax = new Vector2(1, 0.5f);
            rect.anchorMin = new Vector2(1, 0.5f);
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 50);
            text.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180, 0);
        }

        public void Arrow(Transform _parent, float timeClose)
        {
            arrowUI.gameObject.SetActive(true);
            // The arrow is moved under the target and placed on the target's origin.
            arrowUI.parent = _parent;
            arrowUI.localPosition = Vector2.zero;
            if (timeClose != 0) StartCoroutine(_Close(timeClose));
        }
        public void Arrow(Transform _parent, float timeOpen, float timeClose)
        {
            arrowUI.parent = _parent;
            arrowUI.localPosition = Vector2.zero;
            // Unlike the delayed text overload, this one leaves the Animator as it is during the
            // delay and relies on _Open to activate the arrow.
            StartCoroutine(_Open(timeOpen,arrowUI.gameObject));
            if (timeClose != 0) StartCoroutine(_Close(timeOpen+timeClose));
        }
        IEnumerator _Close(float time)
        {
            yield return new WaitForSeconds(time);
            // The arrow may already have been destroyed by an earlier close, so it is checked for
            // null first.
            if(arrowUI != null)
                Destroy(arrowUI.gameObject);
            GetComponent<Animator>().enabled = true;
            GetComponent<AnimationMenu>().CloseDestroy();
        }
        IEnumerator _Open(float time, GameObject obj)
        {
            yield return new WaitForSeconds(time);
            try
            {
                // If enabling the Animator throws, the object is still shown and the error is
                // logged.
                GetComponent<Animator>().enabled = true;
                obj.SetActive(true);
            }
            catch
            {
                obj.SetActive(true);
                Debug.LogError("TutObj ienumerator _Open error");
            }
        }
        public void Close()
        {

            // Does the same as _Close, but at once instead of after a delay.
            if (arrowUI != null)
                Destroy(arrowUI.gameObject);
            GetComponent<Animator>().enabled = true;
            GetComponent<AnimationMenu>().CloseDestroy();
        }
    }
}
