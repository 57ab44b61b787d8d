/*
 * Keeps a list of tutorial entries set in the inspector, each with an id, a localisation key, a
 * target transform and flags, and exposes the controller through a static instance. The static
 * Open methods look up an entry by its string id and forward the call to that entry. The
 * index-based helpers read or set the use and controlCheck flags of an entry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TutorialGame{
    public class TutorialController : MonoBehaviour {
        [System.Serializable]
        public class TypeTutorial
        {
            public enum Type { Text, ArrowUI, ArrowInLevel }
            public string id;
            public string keyLang;
            public Transform parent;
            public bool use;
            [HideInInspector] public bool controlCheck; // Проверяется открывался ли туториал
            public Type _type;

            public void Open(int nextOpen)
            {
            }
            public void Open(Transform parent, int nextOpen)
            {
            }
        }
        public static TutorialController instance;
        public List<TypeTutorial> type = new List<TypeTutorial>();

        public int numberClose;

        void Awake()
        {
            // Every static member reads instance, so it must not be called before Awake has run;
            // if several controllers exist, the last one to wake wins.
            instance = this;
        }

        public static void Open(string id, int nextOpen = -1)
        {
            // The search runs twice, once for the test and once for the lookup; an unknown id only
            // writes a log message.
            if(instance.IndexOf(id) != -1)
            instance.type[instance.IndexOf(id)].Open(nextOpen);
            else
                Debug.Log("No index tutorial");
        }

        public static void Open(string id, Transform parent, int nextOpen)
        {
            if (instance.IndexOf(id) != -1)
                instance.type[instance.IndexOf(id)].Open(parent, nextOpen);
            else
                Debug.Log("No index tutorial");
            
        }
        public static void CloseArrow()
        {
        }
        public static void CloseArrowLevel()
        {
            Tutorial.CloseArrowLevel();
        }

        public static void Close(int numberClose)
        {
            if (numberClose == -1) return;
        }

        /// <summary>
        /// This id is a position in the list, not the string id, and an index out of range throws.
        /// </summary>
        public static bool CheckUse(int id)
        {
            return instance.type[id].use;
        }
        public static bool CheckControlCheck(int id)
        {
            return instance.type[id].controlCheck;
        }
        public static void SetControlCheck(int id)
        {
            instance.type[id].controlCheck = true;
        }

        public int IndexOf(string id)
        {
            int ii = -1;
            for(int i =0; i<type.Count; i++)
            {
                // The loop does not stop at a match, so when ids repeat the last match is
                // returned; when nothing matches it returns -1.
                if (type[i].id == id) ii = i;
            }
            return ii;
        }
    }
}
