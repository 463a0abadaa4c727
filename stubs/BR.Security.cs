// Stand-in for the maker's BR.Security.AESCryptWeb: Rijndael with a 256-bit block (the served
// BouncyCastle.Cryptography package does the cipher), CBC with zero padding, Base64 text; the key
// and the IV are the bytes of the given strings. Written from DataCtrl's calls.
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace BR.Security
{
	public static class AESCryptWeb
	{
		const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		/// <summary>A random IV of the given length from letters and digits.</summary>
		public static string generateIV(int length)
		{
			var b = new StringBuilder();
			for (int i = 0; i < length; i++) b.Append(Chars[RandomNumberGenerator.GetInt32(Chars.Length)]);
			return b.ToString();
		}

		static byte[] run(bool encrypt, string key, string iv, byte[] input)
		{
			var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(256)), new ZeroBytePadding());
			cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(Encoding.UTF8.GetBytes(key)), Encoding.UTF8.GetBytes(iv)));
			byte[] output = new byte[cipher.GetOutputSize(input.Length)];
			int n = cipher.ProcessBytes(input, 0, input.Length, output, 0);
			n += cipher.DoFinal(output, n);
			Array.Resize(ref output, n);
			return output;
		}

		public static string EncryptRJ256(string key, string iv, string text)
		{
			return Convert.ToBase64String(run(true, key, iv, Encoding.UTF8.GetBytes(text)));
		}

		public static string DecryptRJ256(string key, string iv, string base64)
		{
			byte[] plain = run(false, key, iv, Convert.FromBase64String(base64));
			int n = plain.Length;
			while (n > 0 && plain[n - 1] == 0) n--;
			return Encoding.UTF8.GetString(plain, 0, n);
		}
	}
}
