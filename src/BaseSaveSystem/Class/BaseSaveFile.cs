/*
 * Persists the static stores of BaseSave, BaseSaveArray and BaseSaveColor to saveBase.dat with
 * BinaryFormatter. DataPlayer holds one pair of lists per store, names beside values. SaveData
 * points its lists at the live stores and LoadData points the stores back at its lists, so
 * afterwards both share the same list objects. Save and Load take a flag to either use the file or
 * only sync memory, while SaveFile and LoadFile always use the file. Reading goes through
 * SaveBinder, which binds only an allowed set of types.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace BaseSaveSystem.Class
{
    public class BaseSaveFile
    {
        /// <summary>
        /// Built from Application.persistentDataPath when the class is first used.
        /// </summary>
        public static string saveFile = Application.persistentDataPath + "/saveBase.dat";
        public static DataPlayer dataPlayer = new DataPlayer();

        /// <summary>
        /// Parallel lists: entry i of a name list labels entry i of its value lists, for example
        /// _transformName[i] with _posX[i], _posY[i], _posZ[i] and the matching _rot entries.
        /// </summary>
        [Serializable]
        public class DataPlayer
        {
            public List<string> _intName = new List<string>();
            public List<int> _int = new List<int>();

            public List<string> _floatName = new List<string>();
            public List<float> _float = new List<float>();

            public List<string> _stringName = new List<string>();
            public List<string> _string = new List<string>();

            public List<string> _transformName = new List<string>();

            public List<float> _posX = new List<float>();
            public List<float> _posY = new List<float>();
            public List<float> _posZ = new List<float>();

            public List<float> _rotX = new List<float>();
            public List<float> _rotY = new List<float>();
            public List<float> _rotZ = new List<float>();

            public List<string> _nameArray = new List<string>();
            public List<BaseSaveArray.ArraySaveFloat> _intArray = new List<BaseSaveArray.ArraySaveFloat>();

            public List<string> _nameColor = new List<string>();
            public List<BaseSaveColor.SaveFloat> _color = new List<BaseSaveColor.SaveFloat>();

            public List<string> _arrayNameVector = new List<string>();
            public List<BaseSaveArray.ArraySaveVector> _arrayVector = new List<BaseSaveArray.ArraySaveVector>();
        }

        /// <summary>
        /// With false, only dataPlayer is synced from the live stores. With true, the file is
        /// opened with FileMode.Create, which truncates it, before the sync; then it is written and
        /// closed.
        /// </summary>
        public static void Save(bool _saveFile = false)
        {
            Stream Out = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            if (_saveFile == true)
            {
                Out = File.Open(saveFile, FileMode.Create);
            }

            SaveData();

            if (_saveFile == true)
            {
                bf.Serialize(Out, dataPlayer);

                Out.Close();
            }
        }

        /// <summary>
        /// Returns early when no file exists, even when only an in-memory sync was asked for. With
        /// true, the file's contents replace dataPlayer before LoadData moves them into the stores.
        /// </summary>
        public static void Load(bool _loadFile = false)
        {
            if (!File.Exists(saveFile))
            {
                return;
            }

            Stream In = null;

            if (_loadFile == true)
            {
                In = File.Open(saveFile, FileMode.Open);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Limits which types the stream may name before it is deserialized.
                bf.Binder = new SaveBinder();

                dataPlayer = (DataPlayer)bf.Deserialize(In);
            }
            LoadData();

            if (_loadFile == true)
            {
                In.Close();
            }
        }

        /// <summary>
        /// Always overwrites the file with the current stores.
        /// </summary>
        public static void SaveFile()
        {
            Stream Out = File.Open(saveFile, FileMode.Create);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            SaveData();

            bf.Serialize(Out, dataPlayer);
            Out.Close();
        }

        /// <summary>
        /// Logs and leaves the stores untouched when there is no file.
        /// </summary>
        public static void LoadFile()
        {
            if (!File.Exists(saveFile))
            {
                Debug.Log("save game couldn't be found!");
                return;
            }

            Stream In = File.Open(saveFile, FileMode.Open);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new SaveBinder();

            dataPlayer = (DataPlayer)bf.Deserialize(In);

            LoadData();
            In.Close();
        }

        /// <summary>
        /// Assigns list references, not copies, so later edits to the stores also show up in
        /// dataPlayer.
        /// </summary>
        public static void SaveData()
        {
            dataPlayer._intName = BaseSave._intName;
            dataPlayer._int = BaseSave._int;

            dataPlayer._floatName = BaseSave._floatName;
            dataPlayer._float = BaseSave._float;

            dataPlayer._stringName = BaseSave._stringName;
            dataPlayer._string = BaseSave._string;

            dataPlayer._transformName = BaseSave._transformName;
            dataPlayer._posX = BaseSave._positionX;
            dataPlayer._posY = BaseSave._positionY;
            dataPlayer._posZ = BaseSave._positionZ;

            dataPlayer._rotX = BaseSave._rotationX;
            dataPlayer._rotY = BaseSave._rotationY;
            dataPlayer._rotZ = BaseSave._rotationZ;

            dataPlayer._nameArray = BaseSaveArray._arrayNameFloat;
            dataPlayer._intArray = BaseSaveArray._array;

            dataPlayer._nameColor = BaseSaveColor._arrayNameColor;
            dataPlayer._color = BaseSaveColor._color;

            dataPlayer._arrayNameVector = BaseSaveArray._arrayNameVector;
            dataPlayer._arrayVector = BaseSaveArray._arrayVector;
        }

        /// <summary>
        /// Mirror of SaveData: the deserialized list objects become the live stores.
        /// </summary>
        public static void LoadData()
        {
            BaseSave._intName = dataPlayer._intName;
            BaseSave._int = dataPlayer._int;

            BaseSave._floatName = dataPlayer._floatName;
            BaseSave._float = dataPlayer._float;

            BaseSave._stringName = dataPlayer._stringName;
            BaseSave._string = dataPlayer._string;

            BaseSave._transformName = dataPlayer._transformName;
            BaseSave._positionX = dataPlayer._posX;
            BaseSave._positionY = dataPlayer._posY;
            BaseSave._positionZ = dataPlayer._posZ;

            BaseSave._rotationX = dataPlayer._rotX;
            BaseSave._rotationY = dataPlayer._rotY;
            BaseSave._rotationZ = dataPlayer._rotZ;

            BaseSaveArray._arrayNameFloat = dataPlayer._nameArray;
            BaseSaveArray._array = dataPlayer._intArray;

            BaseSaveColor._arrayNameColor = dataPlayer._nameColor;
            BaseSaveColor._color = dataPlayer._color;

            BaseSaveArray._arrayNameVector = dataPlayer._arrayNameVector;
            BaseSaveArray._arrayVector = dataPlayer._arrayVector;
        }

        /// <summary>
        /// Only the file is removed; the in-memory stores and dataPlayer keep their data.
        /// </summary>
        public static void Delete()
        {
            File.Delete(saveFile);
        }

        internal sealed class SaveBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the type by the assembly and type names found in the stream. An
                // unresolved or disallowed type throws SerializationException, which aborts the
                // load.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // An array is allowed when its element type is allowed, checked recursively.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                // Lists, and the dictionaries of PlayerSave with their pairs and key comparer.
                if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)
                    || type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>) || type.Name == "GenericEqualityComparer`1" && type.Assembly == typeof(List<>).Assembly))
                    return Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
                // Any type compiled into the same assembly as DataPlayer is accepted.
                if (type.Assembly == typeof(DataPlayer).Assembly) return true;
                // Structs in the UnityEngine namespace, such as Vector3 or Color, are accepted;
                // classes from that namespace are not.
                return type.IsValueType && type.Namespace == "UnityEngine";
            }
        }
    }
}
