using System;

using UnityEngine;

/// <summary>
/// Stores a long as two SecureIntegers, its high and its low 32 bits, so a UID keeps its whole
/// range. Each half is checked on every read as a SecureInteger is.
/// </summary>
[Serializable]
public class SecureLong
{
	[SerializeField] private SecureInteger m_high;
	[SerializeField] private SecureInteger m_low;

	public SecureLong(SecureID index)
	{
		m_high = new SecureInteger(index);
		m_low = new SecureInteger(index);
	}

	public long GetValue()
	{
		return ((long)m_high.GetValue() << 32) | (uint)m_low.GetValue();
	}

	public void SetValue(long value)
	{
		m_high.SetValue((int)(value >> 32));
		m_low.SetValue((int)value);
	}
}
