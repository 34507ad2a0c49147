/*
 * Supplies the XOR key for the secure wrappers; MakeXorKey always returns one constant.
 */
using UnityEngine;

public class SecureUtil
{
	const int m_defaultXorKey = 0x62831C8E;
	public SecureUtil() {}
    public static int MakeXorKey() { return m_defaultXorKey; }
}
