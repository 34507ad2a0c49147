/*
 * Stores a float as four masked bytes. SetValue takes the float's bytes, XORs them with the key's
 * bytes, reverses their order and sums them into a checksum. It also keeps the plain float in
 * ValueForDebug. GetValue undoes the masking in the opposite order and then runs two checks.
 * CheckSecure compares the byte sum with the stored checksum. CheckInvalidate compares the decoded
 * float with ValueForDebug. Either failure is logged, sent to ErrorReportManager and passed to
 * MemorySecureManager, and the decoded float is still returned.
 */
using System;

using UnityEngine;

[Serializable]
public class SecureFloat : IEquatable<SecureFloat> , IFormattable
{
	[SerializeField] public byte[] Value;
	/// <summary>
	/// Unlike the int wrappers, this copy takes part in checking. CheckInvalidate compares each
	/// decoded value with it, so it must be set in the same SetValue call as Value.
	/// </summary>
	[SerializeField] public float ValueForDebug;
	
	[SerializeField] byte[] m_xorKey;
	/// <summary>
	/// Byte sum of Value taken at the last SetValue.
	/// </summary>
	[SerializeField] int m_checkSum;
	
	const int CheckSumShiftCount = 3;
	const int CheckSumShiftBitCount = 8;

	[SerializeField] SecureID m_secureID = SecureID.None;

	// default constructor
	public SecureFloat(SecureID secureID = SecureID.None)
	{
		// SetValue does not read m_secureID, so assigning the id second changes nothing.
		SetValue(0);
		m_secureID = secureID;
	}
	
	public SecureFloat( SecureID secureID , float value )
	{
		SetValue( value );
		m_secureID = secureID;
	}

	public SecureID GetSecureIndex()
	{
		return m_secureID;
	}
	
	public float GetValue()
	{
		// Decodes before checking because CheckInvalidate needs the decoded float.
		float retValue = Decrypt( Value, m_xorKey );

		CheckSecure();
		CheckInvalidate( retValue );
		
		return retValue;
	}

	/// <summary>
	/// Clones first because Array.Reverse and XorArray work in place and would otherwise change the
	/// stored Value. The steps run in the reverse of Encrypt's order.
	/// </summary>
	public static float Decrypt(byte[] values, byte[] bytesXorKey)
	{
		byte[] copyValues = (byte[])values.Clone();
		Array.Reverse(copyValues);
		
		XorArray(copyValues, bytesXorKey);
	    
		return BitConverter.ToSingle(copyValues, 0);
	}

	public void SetValue(float value)
	{
		SetValue(value, SecureUtil.MakeXorKey());
	}
	
	private void SetValue(float value, int xorKey)
	{
		// The key bytes come from BitConverter in the machine's byte order, as the float's bytes
		// do, so byte i of each is paired.
		m_xorKey = BitConverter.GetBytes(xorKey);
		Value = Encrypt(value, m_xorKey);
		ValueForDebug = value;
		m_checkSum = CalcCheckSum(Value);
	}
	
	public static byte[] Encrypt(float value, byte[] bytesXorKey)
	{		
		byte[] valueBytes = BitConverter.GetBytes(value);
		XorArray(valueBytes, bytesXorKey);
		
		Array.Reverse(valueBytes);
		
		return valueBytes;
	}
	
	/// <summary>
	/// Adds the first four bytes as unsigned values, giving 0 to 1020. For example, bytes 1, 2, 3
	/// and 4 sum to 10. The array needs at least four bytes.
	/// </summary>
	public static int CalcCheckSum(byte[] value)
	{
		int retValue = 0;
		
		for (int i = 0; i < 4; ++i )
			retValue += value[i];
		
		return retValue;
	}

	public bool CheckSecure()
	{
		int checkSum = CalcCheckSum(Value);
		if ( m_checkSum != checkSum )
		{
			string errString = $"Detect Memory Hack(float)!!! : SecureID = {m_secureID}";
			DalnoTix.LogError(errString, true);

			ErrorReportManager.Instance().MemoryHackDetectWarning(errString);
			MemorySecureManager.CallInvalidMemoryDetectHandler(m_secureID);
			return false;
		}
		else
		{
			return true;
		}		
	}
	
	public bool CheckInvalidate(float value)
	{
		if (IsSimilarFloatValue(ValueForDebug, value))
		{
			return true;
		}
		else
		{
			string errString = $"Detect Memory Hack(float)!!! : (value) {ValueForDebug} != {value} diff = {Mathf.Abs(ValueForDebug - value)}, SecureID = {m_secureID}";
			DalnoTix.LogError(errString, true);

			ErrorReportManager.Instance().MemoryHackDetectWarning(errString);
			MemorySecureManager.CallInvalidMemoryDetectHandler(m_secureID);
			return false;
		}
	}
	
	/// <summary>
	/// With a 1e-9 threshold, most values pass only on an exact match. NaN never passes, because
	/// any comparison with NaN is false.
	/// </summary>
	public bool IsSimilarFloatValue(float a, float b)
	{
		float diff = Mathf.Abs(a - b);
		return diff < 0.000000001f;
	}

	/// <summary>
	/// Works in place on the first four bytes of value. Both arrays need at least four bytes.
	/// </summary>
	private static void XorArray(byte[] value, byte[] key)
	{
		value[0] ^= key[0];
		value[1] ^= key[1];
		value[2] ^= key[2];
		value[3] ^= key[3];
	}
	
	#region operator overloadings & .Net Equality Protocol & other protocol implements

	public static implicit operator SecureFloat(float value)
	{
		SecureFloat retValue = new SecureFloat(SecureID.None, value);
		return retValue;
	}

	public static implicit operator float(SecureFloat value)
	{
		return value.GetValue();
	}

	/// <summary>
	/// Changes the same instance through a fresh SetValue and returns it, so every other reference
	/// to it sees the new value.
	/// </summary>
	public static SecureFloat operator ++(SecureFloat input)
	{
		float val = input.GetValue();
		val++;
		input.SetValue(val);
		return input;
	}

	public static SecureFloat operator --(SecureFloat input)
	{
		float val = input.GetValue();
		val--;
		input.SetValue(val);
		return input;
	}

	public static bool operator ==(SecureFloat lh, SecureFloat rh)
	{
		// A null is equal only to another null.
		if( lh is null || rh is null ) return ReferenceEquals( lh, rh );
		return lh.Equals(rh);
	}

	public static bool operator !=(SecureFloat lh, SecureFloat rh)
	{
		if( lh is null || rh is null ) return !ReferenceEquals( lh, rh );
		return !( lh.Equals( rh ) );
	}

	public override bool Equals(object obj)
	{
		if (obj is SecureFloat == false) return false;

		return Equals((SecureFloat)obj);
	}

	public bool Equals(SecureFloat obj) 
	{
		// Uses float ==, so a NaN is never equal even to itself, while 0 and -0 are equal.
		float lhValue = this.GetValue();
		float rhValue = obj.GetValue();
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
