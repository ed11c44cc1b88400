using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public static class SecurePlayerPrefs{

	private const string DEFAULT_PASSWORD = "YOUR_PREFS_PASSWORD";
	private const int DEFAULT_INT_VALUE = 0;
	private const string DEFAULT_STRING_VALUE = "";
	private const float DEFAULT_FLOAT_VALUE = 0.0f;
	private const long DEFAULT_LONG_VALUE = 0L;

	public static int GetInt(string key, int defaultValue = DEFAULT_INT_VALUE, string password = DEFAULT_PASSWORD ){
		return Int32.Parse((string)GetValue (key, defaultValue, password));
	}

	public static void SetInt(string key, int value, string password = DEFAULT_PASSWORD)
	{
		SetValue (key, value, password);
	}

	public static string GetString(string key, string defaultValue = DEFAULT_STRING_VALUE, string password = DEFAULT_PASSWORD ){
		return (string)GetValue (key, defaultValue, password);
	}

	public static void SetString(string key, string value, string password = DEFAULT_PASSWORD){
		SetValue (key, value, password);
	}

	public static float GetFloat(string key, float defaultValue = DEFAULT_FLOAT_VALUE, string password = DEFAULT_PASSWORD ){
		return Single.Parse((string)GetValue (key, defaultValue, password));
	}
	
	public static void SetFloat(string key, float value, string password = DEFAULT_PASSWORD)
	{
		SetValue (key, value, password);
	}

	public static long GetLong(string key, long defaultValue = DEFAULT_LONG_VALUE, string password = DEFAULT_PASSWORD ){
		return Int64.Parse((string)GetValue (key, defaultValue, password));
	}
	
	public static void SetLong(string key, long value, string password = DEFAULT_PASSWORD)
	{
		SetValue (key, value, password);
	}




	/**
	 * Helper method that given key,
	 * type and password:
	 * (1) Generates MD5 from key
	 * (2) decodes stored value and returns it
	 * If does not exist, return default value. 
	 * */
	private static object GetValue(string key, object defaultValue, string password = DEFAULT_PASSWORD){

		string generatedMD5 = GenerateMD5 (key);
		if (PlayerPrefs.HasKey (generatedMD5)) {
			IEncryption des = new DESEncryption ();
			string encryptedValue = PlayerPrefs.GetString (generatedMD5);
			string decryptedValue;
			des.TryDecrypt (encryptedValue, password, out decryptedValue);
			return decryptedValue;
		}

		return defaultValue.ToString ();


	}

	/**
	 * Convenience method that given key,
	 * type password:
	 * (1)encodes object value of the key with password
	 * (2)Stores value under a new Key (MD5 of key)
	 * */
	private static void SetValue(string key, object value, string password = DEFAULT_PASSWORD)
	{
		IEncryption des = new DESEncryption ();

		//create MD5 of key
		string generatedMD5 = GenerateMD5 (key);

		//generate encrypted value
		string encryptedValue = des.Encrypt (value.ToString (), password); 
		
		PlayerPrefs.SetString (generatedMD5, encryptedValue);
	}




	/**
	 * Predicate if key exists.
	 * key - not MD5, insert key only.
	 * */
	public static bool HasKey(string key){
		string generatedMD5 = GenerateMD5 (key);
		return PlayerPrefs.HasKey (generatedMD5);
	}
	
	//Convenience method to create a md5 hash.
	private static string GenerateMD5(string text){
		MD5 md5 = MD5.Create ();
		byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes (text);
		byte[] hash = md5.ComputeHash (inputBytes);
		
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < hash.Length; i++) {
			sb.Append (hash [i].ToString ("X2"));
		}
		return sb.ToString ();
	}
}
