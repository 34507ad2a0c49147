/*
 * Keeps a bool only as a masked int and checks that int on every read. SetValue encodes the flag
 * as one of two fixed ints, XORs it with a key and stores a checksum of the result. GetValue
 * recomputes the checksum, then decodes. A checksum mismatch and a decoded int that matches
 * neither fixed value both go through SendMemoryHackLog, and the read still returns a bool.
 * Conversions, equality, hashing and ToString all read through GetValue, so each of them reruns
 * these checks.
 */
using System;
using UnityEngine;

[Serializable]
public class SecureBool : IEquatable<SecureBool>
{
	[SerializeField] public int Value;
	[SerializeField] private int m_xorKey;
	/// <summary>
	/// CalcCheckSum of Value as it was at the last SetValue. Value, m_xorKey and this field must be
	/// written together, or the next read reports a mismatch.
	/// </summary>
	[SerializeField] private int m_checkSum;
	
	const int CheckSumShiftCount = 3;
	const int CheckSumShiftBitCount = 8;

	[SerializeField] readonly SecureID m_index = SecureID.None;

	// default constructor
	public SecureBool()
	{
		m_index = SecureID.None;
		SetValue(false, 0);
	}
	
	public SecureBool(SecureID index)
	{
		m_index = index;
		SetValue(false, 0);
	}
	
	public SecureBool(SecureID index, bool value)
	{
		m_index = index;
		SetValue(value);
	}
	
	public SecureID GetSecureIndex()
	{
		return m_index;
	}
	
	/// <summary>
	/// CheckSecure's result is not used, so decoding goes ahead even after a mismatch has been
	/// reported.
	/// </summary>
	public bool GetValue()
	{
		CheckSecure();
		return Decrypt(Value, m_xorKey, m_index);
	}

	public void SetValue(bool value)
	{
		SetValue(value, SecureUtil.MakeXorKey());
	}
	
	protected void SetValue(bool value, int xorKey)
	{
		m_xorKey = xorKey;
		Value = Encrypt(value, xorKey);
		m_checkSum = CalcCheckSum(Value);
	}

	/// <summary>
	/// Takes the key back out and accepts only the two ints Encrypt can produce. 750 gives true and
	/// 1250 gives false; any other int is reported under secureID and read as false.
	/// </summary>
	public static bool Decrypt(int value, int xorKey, SecureID secureID)
	{
		int result = value ^ xorKey;
		bool retValue = false;
		
		if (result == 750)
		{
			retValue = true;
		}
		else if (result == 1250)
		{
			retValue = false;
		}
		else
		{
			SendMemoryHackLog(secureID);
		}
		
		return retValue;
	}

	public static int Encrypt(bool value, int xorKey)
	{
		int result = value ? 750 : 1250;
		return result ^ xorKey;
	}

	/// <summary>
	/// Shifts right by 8 bits three times and adds each step, so the lowest byte never enters the
	/// sum. For 0x00010203 the steps give 258, 1 and 0, so the checksum is 259. Negative values
	/// shift in sign bits: -256 gives -1 three times, so the checksum is -3.
	/// </summary>
	public static int CalcCheckSum(int value)
	{
		int retValue = 0;
		
		for (int i = 0; i < CheckSumShiftCount; ++i )
		{
			value = value >> CheckSumShiftBitCount;
			retValue += value;
		}
		
		return retValue;
	}
	
	public bool CheckSecure()
	{
		int checkSum = CalcCheckSum(Value);
		
		if ( m_checkSum != checkSum )
		{
			SendMemoryHackLog(m_index);
			return false;
		}
		else
		{
			return true;
		}		
	}
	
	/// <summary>
	/// Shared reporting path for Decrypt and CheckSecure. It logs the text, passes the same text to
	/// ErrorReportManager, then hands the id to MemorySecureManager's handler.
	/// </summary>
	public static void SendMemoryHackLog(SecureID index)
	{
		string errString = $"Detect Memory Hack!!!(bool) : SecureID = {index}";
		DalnoTix.LogError(errString, true);
		
		ErrorReportManager.Instance().MemoryHackDetectWarning(errString);
		MemorySecureManager.CallInvalidMemoryDetectHandler(index);
	}
	
	#region operator overloadings & .Net Equality Protocol implements

	/// <summary>
	/// A wrapper made by this conversion carries SecureID.None, so any report it raises names None
	/// rather than a specific id.
	/// </summary>
	public static implicit operator SecureBool(bool value)
	{
		SecureBool retValue = new SecureBool(SecureID.None, value);
		return retValue;
	}

	public static implicit operator bool(SecureBool value)
	{
		return value.GetValue();
	}

	public static bool operator ==(SecureBool lh, SecureBool rh)
	{
		// When either side is null, the operators compare the references instead of the values.
		if( lh is null || rh is null ) return lh is null && rh is null;
		return lh.Equals(rh);
	}

	public static bool operator !=(SecureBool lh, SecureBool rh)
	{
		if( lh is null || rh is null ) return !( lh is null && rh is null );
		return !( lh.Equals( rh ) );
	}

	public override bool Equals(object obj)
	{
		if (obj is SecureBool == false) return false;

		return Equals((SecureBool)obj);
	}

	public bool Equals(SecureBool obj) 
	{
		// Both sides are decoded, so each runs its own checksum check before the bools are
		// compared.
		bool lhValue = this.GetValue();
		bool rhValue = obj.GetValue();
		return lhValue == rhValue;
	}

	/// <summary>
	/// Hashes the decoded bool, so wrappers that compare equal also hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return GetValue().GetHashCode();
	}
	#endregion

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
