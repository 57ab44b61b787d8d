/*
 * Keeps named ints, floats, strings and transforms in static parallel lists. Each type has a name
 * list plus one value list, or six lists for transforms, and the lists are matched by index.
 * Setters append a new name or overwrite the value at that name's index, then call
 * BaseSaveFile.Save. Getters, deletes and transform setters call BaseSaveFile.Load before touching
 * the lists. Names that are not found return defaults: 0, empty string, or a transform at the
 * origin. DeleteColor also edits the static lists that BaseSaveColor owns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BaseSaveSystem.Class;
using System.Security.Cryptography;

namespace BaseSaveSystem
{
    [Serializable]
    public partial class BaseSave
    {
        #region main

        /// <summary>
        /// _intName and _int are parallel lists: _intName[i] names the value in _int[i]. Every add
        /// and remove touches both lists at the same index, so changing only one list misaligns
        /// every later name.
        /// </summary>
        public static List<string> _intName = new List<string>();
        public static List<int> _int = new List<int>();

        public static List<string> _floatName = new List<string>();
        public static List<float> _float = new List<float>();

        public static List<string> _stringName = new List<string>();
        public static List<string> _string = new List<string>();

        /// <summary>
        /// One transform entry spans seven lists at one shared index: the name, world position
        /// x/y/z and eulerAngles x/y/z in degrees. Scale is not stored.
        /// </summary>
        public static List<string> _transformName = new List<string>();
        public static List<float> _positionX = new List<float>();
        public static List<float> _positionY = new List<float>();
        public static List<float> _positionZ = new List<float>();
        public static List<float> _rotationX = new List<float>();
        public static List<float> _rotationY = new List<float>();
        public static List<float> _rotationZ = new List<float>();

        /// <summary>
        /// Save and Load pass straight to BaseSaveFile.SaveFile and LoadFile and take no flag,
        /// unlike the per-value methods.
        /// </summary>
        public static void Save()
        {
            BaseSaveFile.SaveFile();
        }

        public static void Load()
        {
            BaseSaveFile.LoadFile();

            Debug.Log("Load");
        }

        #endregion

        #region Int

        /// <summary>
        /// A new name is appended to both lists; an existing name keeps its slot and only its value
        /// is replaced. For example, SetInt("score", 5) on empty lists gives ["score"] and [5], and
        /// a later SetInt("score", 7) sets _int[0] to 7. No Load happens first, and loadFile is
        /// passed unchanged to BaseSaveFile.Save.
        /// </summary>
        public static void SetInt(string nameSave, int value, bool loadFile = false)
        {
            if (_intName.IndexOf(nameSave) == -1)
            {
                _intName.Add(nameSave);
                _int.Add(value);
            }
            else
            {
                int _gameObject = _intName.IndexOf(nameSave);

                _int[_gameObject] = value;
            }
            BaseSaveFile.Save(loadFile);
        }
        /// <summary>
        /// Loads with the caller's flag, then looks the name up. A missing name returns 0, which
        /// cannot be told apart from a stored 0.
        /// </summary>
        public static int GetInt(string nameSave, bool loadFile = false)
        {
            BaseSaveFile.Load(loadFile);
            int _value = 0;
            int _gameObject;
            _gameObject = _intName.IndexOf(nameSave);
            if (_gameObject != -1)
            {
                _value = _int[_gameObject];
            }
            return _value;
        }

        #endregion

        #region Float

        public static void SetFloat(string nameSave, float value, bool loadFile = false)
        {
            if (_floatName.IndexOf(nameSave) == -1)
            {
                _floatName.Add(nameSave);
                _float.Add(value);
            }
            else
            {
                int _gameObject = _floatName.IndexOf(nameSave);

                _float[_gameObject] = value;
            }
            BaseSaveFile.Save(loadFile);
        }
        public static float GetFloat(string nameSave, bool loadFile = false)
        {
            BaseSaveFile.Load(loadFile);
            // This local _int hides the static _int list; inside this method it holds the float
            // result, and the int list is not read.
            float _int = 0;
            int _gameObject;
            _gameObject = _floatName.IndexOf(nameSave);
            if (_gameObject != -1)
            {
                _int = _float[_gameObject];
            }
            return _int;
        }

        #endregion

        #region String

        public static void SetString(string nameSave, string value, bool loadFile = false)
        {
            if (_stringName.IndexOf(nameSave) == -1)
            {
                _stringName.Add(nameSave);
                _string.Add(value);
            }
            else
            {
                int _gameObject = _stringName.IndexOf(nameSave);

                _string[_gameObject] = value;
            }
            BaseSaveFile.Save(loadFile);
        }
        public static string GetString(string nameSave, bool loadFile = false)
        {
            BaseSaveFile.Load(loadFile);
            // A missing name returns string.Empty, not null.
            string _value = string.Empty;
            int _gameObject;
            _gameObject = _stringName.IndexOf(nameSave);
            if (_gameObject != -1)
            {
                _value = _string[_gameObject];
            }
            return _value;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Loads first so the removal works on the current lists. RemoveAt on both lists at the
        /// same index shifts later entries down by one and keeps them aligned. For a missing name
        /// nothing is removed, but Save(false) still runs.
        /// </summary>
        public static void DeleteInt(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (_intName.IndexOf(nameSave) != -1)
            {
                int _index = _intName.IndexOf(nameSave);
                _intName.RemoveAt(_index);
                _int.RemoveAt(_index);
            }

            BaseSaveFile.Save(false);
        }
        public static void DeleteFloat(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (_floatName.IndexOf(nameSave) != -1)
            {
                int _index = _floatName.IndexOf(nameSave);
                _floatName.RemoveAt(_index);
                _float.RemoveAt(_index);
            }

            BaseSaveFile.Save(false);
        }
        public static void DeleteString(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (_stringName.IndexOf(nameSave) != -1)
            {
                int _index = _stringName.IndexOf(nameSave);
                _stringName.RemoveAt(_index);
                _string.RemoveAt(_index);
            }

            BaseSaveFile.Save(false);
        }
        public static void DeleteTransform(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (_transformName.IndexOf(nameSave) != -1)
            {
                int _gameObject = _transformName.IndexOf(nameSave);
                _transformName.RemoveAt(_gameObject);

                _positionX.RemoveAt(_gameObject);
                _positionY.RemoveAt(_gameObject);
                _positionZ.RemoveAt(_gameObject);

                _rotationX.RemoveAt(_gameObject);
                _rotationY.RemoveAt(_gameObject);
                _rotationZ.RemoveAt(_gameObject);
            }

            BaseSaveFile.Save(false);
        }

        /// <summary>
        /// The color lists live in BaseSaveColor; name and value are removed at the same index to
        /// keep that pairing aligned.
        /// </summary>
        public static void DeleteColor(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveColor._arrayNameColor.IndexOf(nameSave) != -1)
            {
                int _gameObject = BaseSaveColor._arrayNameColor.IndexOf(nameSave);
                BaseSaveColor._arrayNameColor.RemoveAt(_gameObject);
                BaseSaveColor._color.RemoveAt(_gameObject);
            }

            BaseSaveFile.Save(false);
        }

        #endregion

        #region Transform

        /// <summary>
        /// Load runs before the null check, so a null Transform still causes a Load but returns
        /// before Save. World position and eulerAngles are stored, not local values.
        /// </summary>
        public static void SetTransform(string nameSave, Transform go)
        {
            BaseSaveFile.Load(false);

            if (go == null)
            {
                Debug.Log("game object not found in save name - " + nameSave);
                return;
            }

            if (_transformName.IndexOf(nameSave) == -1)
            {
                _transformName.Add(nameSave);

                _positionX.Add(go.position.x);
                _positionY.Add(go.position.y);
                _positionZ.Add(go.position.z);

                _rotationX.Add(go.eulerAngles.x);
                _rotationY.Add(go.eulerAngles.y);
                _rotationZ.Add(go.eulerAngles.z);
            }
            else
            {
                int _gameObject = _transformName.IndexOf(nameSave);

                _positionX[_gameObject] = go.position.x;
                _positionY[_gameObject] = go.position.y;
                _positionZ[_gameObject] = go.position.z;

                _rotationX[_gameObject] = go.eulerAngles.x;
                _rotationY[_gameObject] = go.eulerAngles.y;
                _rotationZ[_gameObject] = go.eulerAngles.z;
            }

            BaseSaveFile.Save(false);
        }
        /// <summary>
        /// A new GameObject is created on every call, including for unknown names, where it stays
        /// at the origin with zero rotation. The caller gets that new object's Transform, not the
        /// one that was saved.
        /// </summary>
        public static Transform GetTransform(string nameSave)
        {
            BaseSaveFile.Load(false);

            Transform _go = new GameObject().transform;

            float posX = 0;
            float posY = 0;
            float posZ = 0;

            float rotX = 0;
            float rotY = 0;
            float rotZ = 0;

            int _gameObject;
            _gameObject = _transformName.IndexOf(nameSave);

            if (_gameObject != -1)
            {
                posX = _positionX[_gameObject];
                posY = _positionY[_gameObject];
                posZ = _positionZ[_gameObject];

                rotX = _rotationX[_gameObject];
                rotY = _rotationY[_gameObject];
                rotZ = _rotationZ[_gameObject];
            }

            _go.position = new Vector3(posX, posY, posZ);
            // Quaternion.Euler rebuilds the rotation from the stored degrees. Reading eulerAngles
            // back can give an equivalent but differently written triple.
            _go.rotation = Quaternion.Euler(new Vector3(rotX, rotY, rotZ));

            return _go;
        }

        #endregion

        #region Position

        /// <summary>
        /// Stores three float entries named by suffix; for example "player" becomes "playerx",
        /// "playery" and "playerz". These share the float names with SetFloat, and each SetFloat
        /// call triggers its own BaseSaveFile.Save(false).
        /// </summary>
        public static void SetPosition(string _name, Vector3 pos)
        {
            SetFloat(_name + "x", pos.x);
            SetFloat(_name + "y", pos.y);
            SetFloat(_name + "z", pos.z);
        }

        /// <summary>
        /// Each component comes from GetFloat, so a missing component reads as 0.
        /// </summary>
        public static Vector3 GetPosition(string _name)
        {
            return new Vector3(GetFloat(_name + "x"), GetFloat(_name + "y"), GetFloat(_name + "z"));
        }
        #endregion

        #region Common
        /// <summary>
        /// Passes straight to BaseSaveFile.Delete; this method itself does not clear the static
        /// lists.
        /// </summary>
        public static void AllDelete()
        {
            BaseSaveFile.Delete();
        }
        #endregion
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class BaseSaveAsync : MonoBehaviour
    {
    }
}
