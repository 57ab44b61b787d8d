/*
 * Stores named float lists and named Vector3 lists. A name list gives the index of a container in
 * a matching list, and each Vector3 is split across three float lists. Each setter loads, then
 * either appends a name and a new container or clears and refills the existing one, and then
 * saves. Getters load and return a fresh copy. Remove methods clear a container's contents but
 * leave its name and slot in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BaseSaveSystem.Class;

namespace BaseSaveSystem.Class
{
    public class BaseSaveArray
    {
        #region Float

        [Serializable]
        public class ArraySaveFloat
        {
            /// <summary>
            /// Wraps the list in a [Serializable] class so it can be an element of a list.
            /// </summary>
            public List<float> _float = new List<float>();
        }

        /// <summary>
        /// _arrayNameFloat[i] names the container at _array[i]; the two lists grow together and are
        /// never shrunk here.
        /// </summary>
        public static List<string> _arrayNameFloat = new List<string>();

        public static List<ArraySaveFloat> _array = new List<ArraySaveFloat>();

        #endregion

        #region Vector

        [Serializable]
        public class ArraySaveVector
        {
            /// <summary>
            /// x, y and z are kept the same length; element i of each list together makes one
            /// vector.
            /// </summary>
            public List<float> x = new List<float>();
            public List<float> y = new List<float>();
            public List<float> z = new List<float>();
        }

        public static List<string> _arrayNameVector = new List<string>();

        public static List<ArraySaveVector> _arrayVector = new List<ArraySaveVector>();

        #endregion
    }
}

namespace BaseSaveSystem
{
    public partial class BaseSave
    {
        #region Array Float

        /// <summary>
        /// Values are copied one by one, so later changes to the caller's list are not seen.
        /// Example: Set("h", [1, 2]) and then Set("h", [5]) leaves [5], because the existing slot
        /// is cleared before refilling.
        /// </summary>
        public static void SetArrayFloat(string nameSave, List<float> array)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveArray._arrayNameFloat.IndexOf(nameSave) == -1)
            {
                BaseSaveArray._arrayNameFloat.Add(nameSave);
                BaseSaveArray.ArraySaveFloat _ar = new BaseSaveArray.ArraySaveFloat();
                BaseSaveArray._array.Add(_ar);
                // ArraySaveFloat does not override Equals, so IndexOf finds this fresh instance by
                // reference, and that is the last index.
                int _arr = BaseSaveArray._array.IndexOf(_ar);
                foreach (float it in array)
                {
                    BaseSaveArray._array[_arr]._float.Add(it);
                }
            }
            else
            {
                int _index = BaseSaveArray._arrayNameFloat.IndexOf(nameSave);
                BaseSaveArray._array[_index]._float.Clear();
                foreach (float it in array)
                {
                    BaseSaveArray._array[_index]._float.Add(it);
                }
            }

            BaseSaveFile.Save(false);
        }

        /// <summary>
        /// A missing or cleared name returns an empty list. The result is a copy, so editing it
        /// does not change stored data.
        /// </summary>
        public static List<float> GetArrayFloat(string nameSave)
        {
            BaseSaveFile.Load(false);

            List<float> _result = new List<float>();
            int _index = BaseSaveArray._arrayNameFloat.IndexOf(nameSave);

            if (_index != -1)
            {
                foreach (float it in BaseSaveArray._array[_index]._float)
                {
                    _result.Add(it);
                }
            }

            return _result;
        }

        /// <summary>
        /// Only the contents are cleared. The name and container remain, so a later SetArrayFloat
        /// takes the overwrite branch and reuses the slot.
        /// </summary>
        public static void RemoveArrayFloat(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveArray._arrayNameFloat.IndexOf(nameSave) != -1)
            {
                int _index = BaseSaveArray._arrayNameFloat.IndexOf(nameSave);

                BaseSaveArray._array[_index]._float.Clear();
            }

            BaseSaveFile.Save(false);
        }

        #endregion

        #region ArrayVector

        /// <summary>
        /// Each Vector3 is split into its x, y and z components, appended at the same position in
        /// three lists.
        /// </summary>
        public static void SetArrayVector(string nameSave, List<Vector3> array)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveArray._arrayNameVector.IndexOf(nameSave) == -1)
            {
                BaseSaveArray._arrayNameVector.Add(nameSave);
                BaseSaveArray.ArraySaveVector _ar = new BaseSaveArray.ArraySaveVector();
                BaseSaveArray._arrayVector.Add(_ar);
                int _arr = BaseSaveArray._arrayVector.IndexOf(_ar);
                for (int i = 0; i < array.Count; i++)
                {
                    BaseSaveArray._arrayVector[_arr].x.Add(array[i].x);
                    BaseSaveArray._arrayVector[_arr].y.Add(array[i].y);
                    BaseSaveArray._arrayVector[_arr].z.Add(array[i].z);
                }
            }
            else
            {
                int _index = BaseSaveArray._arrayNameVector.IndexOf(nameSave);
                BaseSaveArray._arrayVector[_index].x.Clear();
                BaseSaveArray._arrayVector[_index].y.Clear();
                BaseSaveArray._arrayVector[_index].z.Clear();

                for (int q = 0; q < array.Count; q++)
                {
                    BaseSaveArray._arrayVector[_index].x.Add(array[q].x);
                    BaseSaveArray._arrayVector[_index].y.Add(array[q].y);
                    BaseSaveArray._arrayVector[_index].z.Add(array[q].z);
                }
            }

            BaseSaveFile.Save(false);
        }

        /// <summary>
        /// The loop length comes from x alone; this relies on y and z having the same length, which
        /// both SetArrayVector branches keep.
        /// </summary>
        public static List<Vector3> GetArrayVector(string nameSave)
        {
            BaseSaveFile.Load(false);

            List<Vector3> _result = new List<Vector3>();
            int _index = BaseSaveArray._arrayNameVector.IndexOf(nameSave);

            if (_index != -1)
            {
                for (int i = 0; i < BaseSaveArray._arrayVector[_index].x.Count; i++)
                {
                    _result.Add(new Vector3(BaseSaveArray._arrayVector[_index].x[i], BaseSaveArray._arrayVector[_index].y[i], BaseSaveArray._arrayVector[_index].z[i]));
                }
            }

            return _result;
        }

        /// <summary>
        /// All three component lists are cleared together, so they stay equal in length at zero.
        /// </summary>
        public static void RemoveArrayVector(string nameSave)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveArray._arrayNameVector.IndexOf(nameSave) != -1)
            {
                int _index = BaseSaveArray._arrayNameVector.IndexOf(nameSave);

                BaseSaveArray._arrayVector[_index].x.Clear();
                BaseSaveArray._arrayVector[_index].y.Clear();
                BaseSaveArray._arrayVector[_index].z.Clear();
            }

            BaseSaveFile.Save(false);
        }

        #endregion
    }
}
