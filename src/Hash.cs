/*
 * Gives the MD5 digest of an object's ToString text, UTF-8 encoded, as a lowercase hex string.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class Hash : MonoBehaviour
{
    public static string Md5Sum(object strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt.ToString());
  
        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
        string hash = string.Empty;

        // convert byte array to hex string
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Base-16 Convert.ToString drops leading zeros, so PadLeft turns byte 10 from "a" into
            // "0a".
            hash += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
 
        return hash.PadLeft(32, '0');
    }
}
