/*
 * Static front end for tutorial hints: it loads the tooltip prefab and the level arrow prefab
 * once, spawns tooltip panels, arrow panels or world arrows, plays a sound, and keeps the last
 * spawned object in static fields so that Close, CloseArrowLevel and GetOpen can reach it. Scene
 * name checks tell whether the main tutorial scene or one of three mini tutorial scenes is active.
 * Each new Open replaces the stored reference and does not close the previous object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TutorialGame{
    public class Tutorial : MonoBehaviour {
        public enum SideOpen { Left, Right }
        public static GameObject prefab;
        public static GameObject prefabArrow;
        public static GameObject panel;
        public static GameObject panelArrow;
        public static GameObject arrow;

        public static bool Check()
        {
            return SceneManager.GetActiveScene().name == "Tutorial";
        }
        public static bool MiniTutorial()
        {
            if (SceneManager.GetActiveScene().name == "Tutorial_1" || SceneManager.GetActiveScene().name == "Tutorial_2" || SceneManager.GetActiveScene().name == "Tutorial_3") return true;
            return false;
        }
        public static string NameScene() { return SceneManager.GetActiveScene().name; }

        /// <summary>
        /// Each prefab is loaded only while its field is null, so repeated calls reuse the cached
        /// objects.
        /// </summary>
        public static void SetPrefab()
        {
            if(prefab == null)
                prefab = RuntimeResources.Load("Tutorial/CanvasTutorial");
            if (prefabArrow == null)
            prefabArrow = RuntimeResources.Load("Tutorial/Arrow");
        }
        public static void Open(string _text, SideOpen _type, float timeClose = 0)
        {
            SetPrefab();
            AudioManager.Play("TutorialOpen");
            // Tooltips go into panel and arrow panels into panelArrow, both built from the canvas
            // prefab, so Close can end one of each.
            panel = Instantiate(prefab);
            panel.GetComponent<TutObj>().Text(_text, timeClose);
            if (_type == SideOpen.Right) panel.GetComponent<TutObj>().Right();
        }
        /// <summary>
        /// A single float after the side picks the previous overload, which reads it as a close
        /// delay; two floats pick this overload, which reads them as an open delay and then a close
        /// delay. The Transform overloads below resolve the same way.
        /// </summary>
        public static void Open(string _text, SideOpen _type, float timeOpen, float timeClose = 0)
        {
            SetPrefab();
            AudioManager.Play("TutorialOpen");
            panel = Instantiate(prefab);
            panel.GetComponent<TutObj>().Text(_text, timeOpen, timeClose);
            if (_type == SideOpen.Right) panel.GetComponent<TutObj>().Right();
        }
        public static void Open(Transform parent, float timeClose = 0)
        {
            SetPrefab();
            panelArrow = Instantiate(prefab);
            panelArrow.GetComponent<TutObj>().Arrow(parent, timeClose);
            AudioManager.Play("TutorialOpen");
        }
        public static void Open(Transform parent, float timeOpen, float timeClose = 0)
        {
            SetPrefab();
            panelArrow = Instantiate(prefab);
            panelArrow.GetComponent<TutObj>().Arrow(parent, timeOpen, timeClose);
            AudioManager.Play("TutorialOpen");
        }
        public static void Close()
        {
            if (panel != null)
                panel.GetComponent<TutObj>().Close();

            if (panelArrow != null)
                panelArrow.GetComponent<TutObj>().Close();
        }
        public static void OpenArrow(Transform posArrow, float timeClose = 0)
        {
            SetPrefab();
            // The level arrow is a world object placed at the target's position with no rotation;
            // a nonzero timeClose makes Unity destroy it after that many seconds.
            arrow = Instantiate(prefabArrow, posArrow.position, Quaternion.identity);
            AudioManager.Play("TutorialOpen");
            if(timeClose != 0)
            Destroy(arrow, timeClose);
        }
        public static void CloseArrowLevel()
        {
            if(arrow != null)  Destroy(arrow);
        }

        public static bool GetOpen(string nameLang)
        {
            // Matches the panel's current text against the given string; it returns false when no
            // panel is stored.
            if(panel != null)
            return (panel.GetComponent<TutObj>().text.text == nameLang);

            return false;
        }
    }
}
