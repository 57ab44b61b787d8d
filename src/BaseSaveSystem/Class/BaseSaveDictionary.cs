/*
 * Declares a shared static string-to-int dictionary; this class never initializes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BaseSaveSystem.Class
{
	[Serializable]
	public class BaseSaveDictionary
	{
		public static Dictionary<string, int> listDictionary;
	}
}
