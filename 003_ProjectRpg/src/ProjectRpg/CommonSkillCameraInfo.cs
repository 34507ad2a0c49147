/*
 * Asset holding the common skill camera clips, indexed by the CommonSkillCameraType value. A clip
 * is chosen from the skill's target type, whether it has one or several targets, and, for enemy
 * skills, whether the skill length is nonzero; unknown target types and missing indexes give null.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ProjectRpg
{
	public class CommonSkillCameraInfo : ScriptableObject
	{
		public List<SkillCamera.ClipInfo> SkillCameraInfos;

		public CommonSkillCameraInfo()
		{
		}

		public SkillCamera.ClipInfo GetClipInfo(SkillTargetType targetType, bool isSingleTarget, float skillLength)
		{
			switch (targetType)
			{
				case SkillTargetType.Ally:
				case SkillTargetType.AllyCorpse:
				case SkillTargetType.Me:
					if (isSingleTarget)
						return GetClipInfo(CommonSkillCameraType.AllySingle);
					else
						return GetClipInfo(CommonSkillCameraType.AllyMany);

				case SkillTargetType.Enemy:
				case SkillTargetType.EnemyCorpse:
					// A length close to zero selects the Short variants, any other length the Long
					// ones.
					bool hasSkillLength = !Mathf.Approximately(skillLength, 0);
					if (isSingleTarget)
					{
						CommonSkillCameraType type = hasSkillLength ? CommonSkillCameraType.EnemyLong : CommonSkillCameraType.EnemyShort;
						return GetClipInfo(type);
					}
					else
					{
						CommonSkillCameraType type = hasSkillLength ? CommonSkillCameraType.EnemyManyLong : CommonSkillCameraType.EnemyManyShort;
						return GetClipInfo(type);
					}
			}

			// Target types other than ally, corpse, self or enemy get no clip.
			return null;
		}

		public SkillCamera.ClipInfo GetClipInfo(CommonSkillCameraType type)
		{
			// The list must be ordered like the enum; a list shorter than the type's index returns
			// null.
			if (SkillCameraInfos.Count <= (int)type)
			{
				return null;
			}

			DalnoTix.Log("CommonSkillCamera : CommonSkillCameraType(" + type + ")");
			return SkillCameraInfos[(int)type];
		}
	}
}
