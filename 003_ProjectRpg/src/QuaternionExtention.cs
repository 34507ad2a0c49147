/*
 * Reflects a rotation across a coordinate plane by negating quaternion components; q and -q
 * describe the same rotation.
 */
using UnityEngine;

/// ------------------------------------------------------------------------------------------------
/// 각종 Quaternion 확장 기능입니다.
/// ------------------------------------------------------------------------------------------------
public static class QuaternionExtention
{
	/// ------------------------------------------------------------------------------------------------
	/// <summary>
	/// YZ평면으로 대칭
	/// </summary>
	/// ------------------------------------------------------------------------------------------------
	public static Quaternion MirrorYzPlane(this Quaternion r)
	{
		// Mirroring across YZ keeps rotation about X and reverses it about Y and Z; (-x, y, z, -w)
		// equals (x, -y, -z, w) up to sign.
		return new Quaternion(-r.x, r.y, r.z, -r.w);
	}

	/// ------------------------------------------------------------------------------------------------
	/// <summary>
	/// XZ평면으로 대칭
	/// </summary>
	/// ------------------------------------------------------------------------------------------------
	public static Quaternion MirrorXzPlane(this Quaternion r)
	{
		// Likewise across XZ: rotation about Y is kept and rotation about X and Z is reversed.
		return new Quaternion(r.x, -r.y, r.z, -r.w);
	}
}
