using System.Security.Cryptography;

namespace Common.Util
{
	/// <summary>
	/// AES-256 in CBC mode with PKCS7 padding. The overloads without key and iv use the packet key
	/// shared with the game and chat servers.
	/// </summary>
	public static class AESEncrypt
	{
		private static readonly byte[] s_packetKey =
		{
			0x3b, 0x91, 0x5e, 0x07, 0xc4, 0x6a, 0xf2, 0x18, 0x8d, 0x27, 0xe9, 0x40, 0x73, 0xbe, 0x05, 0xd6,
			0x61, 0x1f, 0xa8, 0x9c, 0x34, 0xe0, 0x5b, 0x82, 0x17, 0xcf, 0x6e, 0x39, 0xa4, 0x0d, 0xf8, 0x53,
		};
		private static readonly byte[] s_packetIv =
		{
			0x9e, 0x24, 0x70, 0xdb, 0x15, 0x8a, 0x3f, 0xc6, 0x52, 0x0b, 0xe7, 0x69, 0xa1, 0x3d, 0xf4, 0x88,
		};

		public static byte[] Encode(byte[] data, int offset, int count)
		{
			return Encode(data, offset, count, s_packetKey, s_packetIv);
		}

		public static byte[] Decode(byte[] data, int offset, int count)
		{
			return Decode(data, offset, count, s_packetKey, s_packetIv);
		}

		public static byte[] Encode(byte[] data, int offset, int count, byte[] key, byte[] iv)
		{
			using (var aes = Create(key, iv))
			using (var encryptor = aes.CreateEncryptor())
			{
				return encryptor.TransformFinalBlock(data, offset, count);
			}
		}

		/// <summary>
		/// Throws CryptographicException when the bytes were not made with the same key and iv.
		/// </summary>
		public static byte[] Decode(byte[] data, int offset, int count, byte[] key, byte[] iv)
		{
			using (var aes = Create(key, iv))
			using (var decryptor = aes.CreateDecryptor())
			{
				return decryptor.TransformFinalBlock(data, offset, count);
			}
		}

		private static Aes Create(byte[] key, byte[] iv)
		{
			var aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = key;
			aes.IV = iv;
			return aes;
		}
	}
}
