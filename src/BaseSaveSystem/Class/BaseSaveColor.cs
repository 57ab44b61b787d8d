/*
 * Stores named colors as four-float lists in r, g, b, a order, indexed through a matching name
 * list. SetColor loads, appends or overwrites the entry, then saves. GetColor loads and returns a
 * zero color for unknown names. BaseSave.DeleteColor removes both the name and its float list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BaseSaveSystem.Class;

namespace BaseSaveSystem.Class
{
    public class BaseSaveColor
    {
        /// <summary>
        /// Holds one color's components at indices 0 to 3 in r, g, b, a order.
        /// </summary>
        [Serializable] public class SaveFloat { public List<float> _float = new List<float>(); }
        public static List<string> _arrayNameColor = new List<string>();
        public static List<SaveFloat> _color = new List<SaveFloat>();
    }
}

namespace BaseSaveSystem
{
    public partial class BaseSave
    {
        #region Color

        /// <summary>
        /// The overwrite branch clears before adding, so after either branch the entry holds
        /// exactly four floats.
        /// </summary>
        public static void SetColor(string nameSave, Color color)
        {
            BaseSaveFile.Load(false);

            if (BaseSaveColor._arrayNameColor.IndexOf(nameSave) == -1)
            {
                BaseSaveColor._arrayNameColor.Add(nameSave);
                BaseSaveColor.SaveFloat _float = new BaseSaveColor.SaveFloat();
                BaseSaveColor._color.Add(_float);
                int _col = BaseSaveColor._color.IndexOf(_float);
                BaseSaveColor._color[_col]._float.Add(color.r);
                BaseSaveColor._color[_col]._float.Add(color.g);
                BaseSaveColor._color[_col]._float.Add(color.b);
                BaseSaveColor._color[_col]._float.Add(color.a);
            }
            else
            {
                int _gameObject = BaseSaveColor._arrayNameColor.IndexOf(nameSave);
                BaseSaveColor._color[_gameObject]._float.Clear();
                BaseSaveColor._color[_gameObject]._float.Add(color.r);
                BaseSaveColor._color[_gameObject]._float.Add(color.g);
                BaseSaveColor._color[_gameObject]._float.Add(color.b);
                BaseSaveColor._color[_gameObject]._float.Add(color.a);
            }

            BaseSaveFile.Save(false);
        }

        public static Color GetColor(string nameSave)
        {
            BaseSaveFile.Load(false);

            Color _float;

            // new Color() has every component at 0, so an unknown name returns (0, 0, 0, 0), which
            // is transparent black.
            _float = new Color();

            int _gameObject = 0;
            
            _gameObject = BaseSaveColor._arrayNameColor.IndexOf(nameSave);
            if (_gameObject != -1)
            {
                // Indices 0 to 3 are read in the same r, g, b, a order that SetColor writes them.
                _float.r = BaseSaveColor._color[_gameObject]._float[0];
                _float.g = BaseSaveColor._color[_gameObject]._float[1];
                _float.b = BaseSaveColor._color[_gameObject]._float[2];
                _float.a = BaseSaveColor._color[_gameObject]._float[3];
            }
            

            return _float;
        }

        #endregion
    }
}
