/*
 * Keeps a Unity asset list of file path and MD5 pairs; Find matches paths by exact string and
 * returns null when none match.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

[Serializable]
public class FileHashes : ScriptableObject
{
	[SerializeField]
	public List<FileHash>	Hashes;

	public FileHashes()
	{
	}

	void OnEnable()
	{
		if (Hashes == null)
		{
			Hashes = new List<FileHash>();
		}
	}

	public FileHash Find(string filePath)
	{
		return Hashes.Find(hash => hash.FilePath == filePath);
	}

	public static string ComputeHash(string filePath)
	{
		using (var md5 = new MD5CryptoServiceProvider())
		{
			var hash = md5.ComputeHash(File.ReadAllBytes(filePath));
			var sb = new StringBuilder();
			foreach (var b in hash)
			{
				// "x2" writes each byte as two lowercase hex digits, so the 16-byte digest becomes
				// a 32-character string.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	[Serializable]
	public class FileHash
	{
		public string FilePath;
		public string Hash;
	}
}
