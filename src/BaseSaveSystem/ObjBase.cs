/*
 * Ties a scene object to its BaseSave record, whose keys are the object's name plus its id plus a
 * suffix such as "pos" or "param". BaseSaveControl sets the id right after instantiating the
 * object. Start then registers the component and reads its name and params, while Save and Load
 * move the transform into and out of the store.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using TutorialGame;

namespace BaseSaveSystem
{
    public class ObjBase : MonoBehaviour
    {
        public bool save;

        public string nameObj;
        public string id;
        public bool debug;

        public List<float> param = new List<float>();

        void Start()
        {
            // During the tutorial the object neither registers nor reads its record.
            if (Tutorial.Check()) return;

            BaseSaveControl.SetObjBase(this);
            nameObj = BaseSave.GetString(gameObject.name + id + "name");
            param = BaseSave.GetArrayFloat(gameObject.name + id + "param");
        }

        /// <summary>
        /// Runs once per object name, because the StartObj flag blocks repeats. It saves the pose,
        /// writes a record with four zero params through SetObj, and raises the id counter.
        /// </summary>
        public void FirstStart()
        {
            if (save == true)
            {
                if (BaseSave.GetInt("StartObj" + gameObject.name) == 0)
                {
                    BaseSave.SetInt("StartObj" + gameObject.name, 1);

                    var _param = new List<float>();
                    _param.Add(0);
                    _param.Add(0);
                    _param.Add(0);
                    _param.Add(0);

                    Save();

                    BaseSaveControl.SetObj(int.Parse(id, CultureInfo.InvariantCulture.NumberFormat), gameObject.name, gameObject.name, _param);
                    // Must follow SetObj, which writes inScene as 0.
                    BaseSave.SetInt(gameObject.name + id + "inScene", 1);

                    BaseSaveControl.SetId();

                    Debug.Log("Set object");
                }
            }
        }

        public void Save()
        {
            BaseSave.SetPosition(gameObject.name + id + "pos", transform.position);
            BaseSave.SetPosition(gameObject.name + id + "rot", transform.eulerAngles);

            // Params are written back here only in debug mode; SetParam writes them otherwise.
            if (debug == true)
            {
                BaseSave.SetArrayFloat(gameObject.name + id + "param", param);
            }
        }

        public void SetParam(List<float> _p)
        {
            BaseSave.SetArrayFloat(gameObject.name + id + "param", _p);
        }

        public void Load()
        {
            transform.position = BaseSave.GetPosition(gameObject.name + id + "pos");
            transform.rotation = Quaternion.Euler(BaseSave.GetPosition(gameObject.name + id + "rot"));
        }
    }
}
