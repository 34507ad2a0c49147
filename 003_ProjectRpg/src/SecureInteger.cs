/*
 * Stores an int in masked form. SetValue XORs the value with a key, swaps its 16-bit halves and
 * records a checksum of the result. GetValue verifies that checksum, then reverses the swap and
 * the XOR. Implicit conversions and the ++ and -- operators decode through GetValue and re-encode
 * through SetValue. Equality, hashing and formatting also read through GetValue, so each one
 * triggers the check. On a mismatch the event is logged, reported and passed to
 * MemorySecureManager, and the decoded int is returned anyway.
 */
using System;

using UnityEngine;

[Serializable]
public class SecureInteger : IEquatable<SecureInteger> , IFormattable
{
	[SerializeField] public int Value;
	/// <summary>
	/// Plain copy kept by SetValue. Decoding never uses it.
	/// </summary>
	[SerializeField] public int ValueForDebug;
	[SerializeField] private int m_xorKey;
	/// <summary>
	/// Checksum of Value at the last SetValue. It must be refreshed whenever Value or m_xorKey
	/// changes.
	/// </summary>
	[SerializeField] private int m_checkSum;
	
	const int CheckSumShiftCount = 3;
	const int CheckSumShiftBitCount = 8;

	[SerializeField] readonly SecureID m_index = SecureID.None;

	// default constructor
	public SecureInteger()
	{
		m_index = SecureID.None;
		SetValue(0, 0);
	}

	public SecureInteger(SecureID index)
	{
		m_index = index;
		SetValue(0, 0);
	}
	
	public SecureInteger(SecureID index, int value)
	{
		m_index = index;
		SetValue(value);
	}
	
	public SecureID GetSecureIndex()
	{
		return m_index;
	}
	
	/// <summary>
	/// Decoding goes ahead after a failed check, so a changed Value still yields some int.
	/// </summary>
	public int GetValue()
	{
		CheckSecure();
		return Decrypt(Value, m_xorKey);
	}

	public void SetValue(int value)
	{
		SetValue(value, SecureUtil.MakeXorKey());
	}
	
    protected void SetValue(int value, int xorKey)
	{
		ValueForDebug = value;
        m_xorKey = xorKey;
        Value = Encrypt(value, xorKey);
		m_checkSum = CalcCheckSum(Value);
	}
	
	/// <summary>
	/// Swaps the halves back, then removes the key. With key 0x00010000, the stored 0x00030001
	/// swaps to 0x00010003, and the XOR gives 3.
	/// </summary>
	public static int Decrypt(int value, int xorKey)
	{
		// 32bitのうち前と後ろ16bitを入れ替え
		// 0x312D789Fを
		// 0x789F312Dに入れ替えるみたいな意味
		uint rawValue = (uint)value;
		int temp = (int)((rawValue & 0xFFFF0000) >> 16 | (rawValue & 0x0000FFFF) << 16);
		
		return temp ^ xorKey;
	}

	/// <summary>
	/// For value 3 and key 0x00010000, the XOR gives 0x00010003 and the half swap gives 0x00030001.
	/// </summary>
	public static int Encrypt(int value, int xorKey)
	{
		int temp = value ^ xorKey;
		
		// 32bitのうち前と後ろ16bitを入れ替え
		// 0x312D789Fを
		// 0x789F312Dに入れ替えるみたいな意味
		uint tempRawValue = (uint)temp;
		return (int)((tempRawValue & 0xFFFF0000) >> 16 | (tempRawValue & 0x0000FFFF) << 16);
	}

	/// <summary>
	/// Sums three 8-bit right shifts, so the low byte never counts. For 0x01000000 the steps give
	/// 65536, 256 and 1, so the checksum is 65793.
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
			string errString = $"Detect Memory Hack!!!(int) : SecureID = {m_index}";
			DalnoTix.LogError(errString, true);

			ErrorReportManager.Instance().MemoryHackDetectWarning(errString);
			MemorySecureManager.CallInvalidMemoryDetectHandler(m_index);
			return false;
		}
		else
		{
			return true;
		}		
	}
	
	#region operator overloadings, .Net Equality Protocol & other protocol implements

	/// <summary>
	/// The resulting wrapper carries SecureID.None.
	/// </summary>
	public static implicit operator SecureInteger(int value)
	{
		SecureInteger retValue = new SecureInteger(SecureID.None, value);
		return retValue;
	}

	public static implicit operator int(SecureInteger value)
	{
		return value.GetValue();
	}

	/// <summary>
	/// Decodes, adds one and re-encodes with a fresh key and checksum in the same instance, which
	/// is then returned. Other references to that instance see the new value. int.MaxValue wraps to
	/// int.MinValue unless the code runs in a checked context.
	/// </summary>
	public static SecureInteger operator ++(SecureInteger input)
	{
		int val = input.GetValue();
		val++;
		input.SetValue(val);
		return input;
	}

	public static SecureInteger operator --(SecureInteger input)
	{
		int val = input.GetValue();
		val--;
		input.SetValue(val);
		return input;
	}

	public static bool operator ==(SecureInteger lh, SecureInteger rh)
	{
		// Two nulls are equal; a null and a non-null are not.
		if( lh is null || rh is null ) return lh is null && rh is null;
		return lh.Equals(rh);
	}

	public static bool operator !=(SecureInteger lh, SecureInteger rh)
	{
		if( lh is null || rh is null ) return !(lh is null && rh is null);
		return !( lh.Equals( rh ) );
	}

	public override bool Equals(object obj)
	{
		if (obj is SecureInteger == false) return false;

		return Equals((SecureInteger)obj);
	}

	public bool Equals(SecureInteger obj) 
	{
		// Both operands are decoded, so each runs its own checksum check.
		int lhValue = this.GetValue();
		int rhValue = obj.GetValue();
		return lhValue == rhValue;
	}

	public override int GetHashCode()
	{
		return GetValue().GetHashCode();
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}

	public string ToString(string format)
	{
		return GetValue().ToString(format);
	}

	public string ToString(IFormatProvider provider)
	{
		return GetValue().ToString(provider);
	}

	public string ToString(string format, IFormatProvider provider)
	{
		return GetValue().ToString(format , provider);
	}
	#endregion
}
