/*
 * Runs a skill's queued effects in order against the targets each EffectTarget picks. It can
 * announce turn steps through BattleProcessor's receiver and refresh the actor's attribute between
 * effects. Every effect shares the one EffectReason set by SetEffectReason.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
	[System.Serializable]
	public class ActiveEffectOperator
	{
		public class EffectInfo
		{
			public EffectTarget EffectTarget;
			public Effect Effect;
			public bool IsWaitStep; // 次の処理までにステップを挟むか
		}

		[SerializeField]
		private EffectReason m_effectReason;

		[SerializeField]
		private List<EffectInfo> m_effectInfoList = new List<EffectInfo>();

		public ActiveEffectOperator()
		{}

		public void SetEffectReason(EffectReason effectReason)
		{
			m_effectReason = effectReason;
		}

		public void AddEffect(EffectInfo info)
		{
			m_effectInfoList.Add(info);
		}

		/// <summary>
		/// A step is announced only once the counter passes the last announced one, and IsWaitStep
		/// holds the counter. So IsWaitStep true, false, false announces step 0 before the first
		/// effect and step 1 before the third.
		/// </summary>
		public void Execute(
			DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, AdditionalSkillEffectData data,
			bool isNotifyTurnStep, bool isRecalcAttr)
		{
			int step = 0;
			int lastStep = -1;

			foreach (var info in m_effectInfoList)
			{
				if (isNotifyTurnStep && step > lastStep)
				{
					BattleProcessor.GetReceiver().OnProcessTurnStep(actor.GetHandle(), step);
					lastStep = step;
				}

				List<DAGameObject> targetList;
				info.EffectTarget.GetTargetList(owner, actor, target, out targetList);

				foreach (var t in targetList)
				{
					if (t != null)
					{
						info.Effect.ActiveEffect(owner, actor, t, attr, m_effectReason, data);
					}
				}

				if (!info.IsWaitStep)
				{
					step++;
				}

				if (isRecalcAttr)
				{
					attr = actor.GetComponent<GocAttribute>().GetAttribute();
				}
			}
		}

		//リセットがあるか調べる
		public bool IsCoolTimeResetEffect()
		{
			foreach (var info in m_effectInfoList)
			{
				// Matches the exact runtime type, so subclasses of either effect are not counted.
				if (info.Effect.GetType() == typeof(EffectResetCoolTime))
				{
					return true;
				}
				if (info.Effect.GetType() == typeof(EffectReduceCoolTime))
				{
					return true;
				}
			}
			return false;
		}
	}
}
