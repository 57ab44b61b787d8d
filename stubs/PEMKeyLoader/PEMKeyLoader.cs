// Stand-in for the PEMKeyLoader snippet (PublicKeyConvert), a replacement written for this project
// that hands the work to System.Security.Cryptography: a base64 SubjectPublicKeyInfo becomes an
// RSACryptoServiceProvider holding that public key; a key that does not parse gives null.
using System;
using System.Security.Cryptography;

namespace PublicKeyConvert
{
	public static class PEMKeyLoader
	{
		public static RSACryptoServiceProvider CryptoServiceProviderFromPublicKeyInfo(string base64Key)
		{
			try
			{
				using (RSA rsa = RSA.Create())
				{
					rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(base64Key), out _);
					RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
					provider.ImportParameters(rsa.ExportParameters(false));
					return provider;
				}
			}
			catch (Exception e) when (e is FormatException || e is CryptographicException)
			{
				return null;
			}
		}
	}
}
