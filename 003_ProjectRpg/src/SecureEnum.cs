/*
 * Stores an enum value as a masked int. SetValue XORs the int with a key, swaps its two 16-bit
 * halves and keeps a checksum of the result. GetValue checks that checksum, then undoes both
 * steps. The implicit conversions move between T and the wrapper through Convert.ToInt32 and
 * Enum.ToObject. Every comparison, hash and string form reads through GetValue, so each one reruns
 * the check. A mismatch is logged, sent to ErrorReportManager and passed to MemorySecureManager,
 * but the decoded value is still returned.
 */
using System;

using UnityEngine;

[Serializable]
public class SecureEnum<T> : IEquatable<SecureEnum<T>> , IFormattable
{
	[SerializeField] public int Value;
	/// <summary>
	/// Plain copy of the last value set. GetValue never reads it.
	/// </summary>
	[SerializeField] public int ValueForDebug;
	[SerializeField] public T TypeValue;
	[SerializeField] private int m_xorKey;
	/// <summary>
	/// Checksum of Value as it was at the last SetValue. CheckSecure recomputes the checksum from
	/// Value and compares the two.
	/// </summary>
	[SerializeField] private int m_checkSum;
	
	const int CheckSumShiftCount = 3;
	const int CheckSumShiftBitCount = 8;

	[SerializeField] readonly SecureID m_index = SecureID.None;

	// default constructor
	public SecureEnum()
	{
		m_index = SecureID.None;
		SetValue(0, 0);
	}

	public SecureEnum(SecureID index)
	{
		m_index = index;
		SetValue(0, 0);
	}
	
	public SecureEnum(SecureID index, int value)
	{
		m_index = index;
		SetValue(value);
	}
	
	public SecureID GetSecureIndex()
	{
		return m_index;
	}
	
	public int GetValue()
	{
		// A failed check is reported but does not stop decoding.
		CheckSecure();
		return Decrypt(Value, m_xorKey);
	}

	public void SetValue(int value)
	{
		SetValue(value, SecureUtil.MakeXorKey());
	}
	
    /// <summary>
    /// These three fields must change together: GetValue checks m_checkSum against Value and
    /// decodes with m_xorKey.
    /// </summary>
    protected void SetValue(int value, int xorKey)
	{
		ValueForDebug = value;
        m_xorKey = xorKey;
        Value = Encrypt(value, xorKey);
		m_checkSum = CalcCheckSum(Value);
	}
	
	/// <summary>
	/// Undoes Encrypt in reverse order: first swap the halves back, then XOR with the key. With
	/// value 2 and key 0x00000100, the stored 0x01020000 swaps back to 0x00000102, and the XOR
	/// returns 2.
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
	/// XOR comes first and the half swap second. For value 2 and key 0x00000100, the XOR gives
	/// 0x00000102 and the swap gives 0x01020000.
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
	/// Adds three successive 8-bit right shifts. For 0x00000300 the steps give 3, 0 and 0, so the
	/// checksum is 3.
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
	/// Convert.ToInt32 throws OverflowException when the enum's numeric value does not fit in an
	/// int.
	/// </summary>
	public static implicit operator SecureEnum<T>(T value)
	{
		int iValue = Convert.ToInt32(value);

		SecureEnum<T> retValue = new SecureEnum<T>(SecureID.None, iValue);
		return retValue;
	}

	/// <summary>
	/// Enum.ToObject throws ArgumentException unless T is an enum type.
	/// </summary>
	public static implicit operator T(SecureEnum<T> value)
	{
		Type type = typeof(T);
		T retValue = (T)Enum.ToObject(type, value.GetValue());
		return retValue;
	}

	public static bool operator ==(SecureEnum<T> lh, SecureEnum<T> rh)
	{
		// Two nulls are equal; a null and a non-null are not.
		if( lh is null || rh is null ) return lh is null && rh is null;
		return lh.Equals(rh);
	}

	public static bool operator !=(SecureEnum<T> lh, SecureEnum<T> rh)
	{
		// Uses == so that both operators handle null the same way.
		return !( lh == rh );
	}

	public override bool Equals(object obj)
	{
		if (obj is SecureEnum<T> == false) return false;

		return Equals((SecureEnum<T>)obj);
	}

	public bool Equals(SecureEnum<T> obj) 
	{
		// Each side is decoded and checked separately before the ints are compared.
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
