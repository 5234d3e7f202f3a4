/*
 * Static helpers: SHA-256 hashing returned as Base64, writing an object graph to a file with
 * BinaryFormatter and reading it back, and in-place shuffling from one shared Random.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

namespace Weldalia.Utils
{
	public static class Crypto
	{
		private static Random random = new Random();
		
		public static string Hash64(string text)
		{
			using (SHA256 sha256 = SHA256.Create())
			{
				return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}
		
		public static void Serialize(object obj, string fileName)
		{
			using (FileStream fileStream = File.Create(fileName))
			{
				new BinaryFormatter().Serialize(fileStream, obj);
			}
		}
		
		public static object Deserialize(string fileName)
		{
			using (FileStream fileStream = File.OpenRead(fileName))
			{
				return new BinaryFormatter().Deserialize(fileStream);
			}
		}
		
		public static void Shuffle<T>(T[] array)
		{
			// Fisher–Yates: slot i swaps with a random j in 0..i, so an item may stay put; an
			// array of length 0 or 1 is left unchanged.
			for (int i = array.Length - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T t = array[i];
				array[i] = array[j];
				array[j] = t;
			}
		}
	}
}
