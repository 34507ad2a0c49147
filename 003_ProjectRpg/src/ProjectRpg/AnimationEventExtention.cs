/*
 * Lets animation code read the elemental/awaken flag packed into an AnimationEvent's
 * stringParameter by delegating to the string extension that parses its first three digits; a
 * null, empty or shorter-than-three-character parameter gives None.
 */
using ProjectRpg;
using UnityEngine;

namespace ProjectRpg
{
	/// ------------------------------------------------------------------------------------------------
	/// 각종 AnimationEvent 확장 기능입니다.
	/// ------------------------------------------------------------------------------------------------
	public static class AnimationEventExtention
	{
		/// ------------------------------------------------------------------------------------------------
		/// <summary>
		/// GameConstant.ElementalAwaFlag로 변환합니다.
		/// </summary>
		/// ------------------------------------------------------------------------------------------------
		public static GameConstant.ElementalAwaFlag GetElementalAwaFlag(this AnimationEvent aAnimationEvent)
		{
			return aAnimationEvent.stringParameter.GetElementalAwaFlag();
		}
	}
}
