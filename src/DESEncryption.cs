using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public class DESEncryption: IEncryption
{
	// Number of iterations used when deriving the key from the password.
	private const int Iterations = 1000;


	/**
	 * Encrypt text with the specific password.
	 * */
	public string Encrypt(string plainText, string password)
	{
		if (plainText == null) { throw new ArgumentNullException("plainText"); }
		if (string.IsNullOrEmpty(password)) { throw new ArgumentNullException("password"); }

		var des = new DESCryptoServiceProvider();
		des.GenerateIV();

		var key = new Rfc2898DeriveBytes(password, des.IV, Iterations);
		var keyBytes = key.GetBytes(8);

		using (var memoryStream = new MemoryStream())
		using (var cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(keyBytes, des.IV), CryptoStreamMode.Write))
		{
			memoryStream.Write(des.IV, 0, des.IV.Length); // Write out the unique IV used for this encryption.
			var plainBytes = Encoding.UTF8.GetBytes(plainText);
			cryptoStream.Write(plainBytes, 0, plainBytes.Length);
			cryptoStream.FlushFinalBlock();
			return Convert.ToBase64String(memoryStream.ToArray());
		}
	}

	/**
	 * Attempts to decrypt text.
	 * If successfully decrypted, returns true and places the decrypted content into {@code plainText}
	 * otherwise, returns false and deposits string.empty into {@code plainText}
	 * */
	public bool TryDecrypt(string cipherText, string password, out string plainText)
	{
		if (String.IsNullOrEmpty(cipherText) || String.IsNullOrEmpty(password))
		{
			plainText = String.Empty;
			return false;
		}

		MemoryStream memoryStream = null;

		try
		{
			byte[] encryptedData = Convert.FromBase64String(cipherText);

			using (memoryStream = new MemoryStream(encryptedData))
			{
				var des = new DESCryptoServiceProvider();
				var iv = new byte[8];
				memoryStream.Read(iv, 0, iv.Length); // Grab the unique IV used for this encryption.

				// specify the number of bytes of the key derived
				// by the password.
				var key = new Rfc2898DeriveBytes(password, iv, Iterations);
				var keyBytes = key.GetBytes(8);

				using (var cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(keyBytes, iv), CryptoStreamMode.Read))
				using (var streamReader = new StreamReader(cryptoStream))
				{
					plainText = streamReader.ReadToEnd();
					return true;
				}
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e);
			plainText = String.Empty;
			return false;
		}
	}
}
