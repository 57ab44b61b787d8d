/*
 * Encrypts and decrypts strings with Rijndael in CBC mode. Both methods derive the same key from
 * the password, salt, hash algorithm and iteration count through PasswordDeriveBytes, and use the
 * ASCII bytes of initialVector as the IV. Encrypt turns UTF-8 text into Base64 ciphertext, and
 * Decrypt reverses it. Decryption succeeds only when every optional argument matches the ones used
 * to encrypt. Null or empty input gives an empty string in both directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SHA1 : MonoBehaviour
{
    public static string Encrypt
    (string plainText,
    string password,
    string salt = "SALT_PLACEHOLDER",
    string hashAlgorithm = "SHA1",
    int passwordIterations = 2,
    string initialVector = "IV_PLACEHOLDER16",
    int keySize = 256)
    {
        if (string.IsNullOrEmpty(plainText)) return "";


        // Rijndael's default block is 128 bits, so the IV must be 16 bytes, meaning initialVector
        // needs exactly 16 ASCII characters.
        byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);

        byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);

        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

        PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);
        // keySize is in bits and must be a size Rijndael accepts; 256 gives 32 key bytes.
        byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);
        RijndaelManaged symmetricKey = new RijndaelManaged();
        symmetricKey.Mode = CipherMode.CBC;
        byte[] cipherTextBytes = null;

        using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initialVectorBytes))
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // FlushFinalBlock writes the padded last block, so the array must be taken
                    // after it or the final block is lost.
                    cryptoStream.FlushFinalBlock();
                    cipherTextBytes = memStream.ToArray();
                    memStream.Close();
                    cryptoStream.Close();
                }
            }
        }

        symmetricKey.Clear();
        // With the default padding, ciphertext length is a multiple of 16: 5 bytes of text become
        // 16 bytes, which encode to 24 Base64 characters.
        return Convert.ToBase64String(cipherTextBytes);
    }

    public static string Decrypt
    (string cipherText,
    string password,
    string salt = "SALT_PLACEHOLDER",
    string hashAlgorithm = "SHA1",
    int passwordIterations = 2,
    string initialVector = "IV_PLACEHOLDER16",
    int keySize = 256)
    {
        if (string.IsNullOrEmpty(cipherText)) return "";

        byte[] initialVectorBytes = Encoding.ASCII.GetBytes(initialVector);

        byte[] saltValueBytes = Encoding.ASCII.GetBytes(salt);

        // Throws FormatException when cipherText is not valid Base64.
        byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

        PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);
        byte[] keyBytes = derivedPassword.GetBytes(keySize / 8);
        RijndaelManaged symmetricKey = new RijndaelManaged();
        symmetricKey.Mode = CipherMode.CBC;
        // Padding makes the ciphertext at least as long as the plaintext, so this buffer fits;
        // byteCount trims the result.
        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
        int byteCount = 0;

        using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initialVectorBytes))
        {
            using (MemoryStream memStream = new MemoryStream(cipherTextBytes))
            {
                using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                {
                    byteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                    memStream.Close();
                    cryptoStream.Close();
                }
            }
        }
        symmetricKey.Clear();
        return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
    }
}
