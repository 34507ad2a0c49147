/*
 * Shows a floating battle event label whose text gradient is colored by event type. A switch maps
 * each listed event type to one pair of gradient colors set in the inspector. That pair is written
 * into the UIGradient component before the base label plays, and event types with no pair play in
 * plain white instead. Revive has its own entry point that uses the revive color pair and a
 * localized resurrection string. Initialize must run before playing, because the gradient
 * component is looked up only there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class BattleEventLabelUI : BattleLabelUI
	{
		/// <summary>
		/// Each ColorInfo field below is the gradient pair for the matching event type in
		/// GetColorInfo; the revive pair is read only by PlayRevive.
		/// </summary>
		[SerializeField]
		private ColorInfo m_colorInfoCantRecovery;

		[SerializeField]
		private ColorInfo m_colorInfoUndamaged;

		[SerializeField]
		private ColorInfo m_colorInfoImmun;

		[SerializeField]
		private ColorInfo m_colorInfoShield;

		[SerializeField]
		private ColorInfo m_colorInfoMiss;

		[SerializeField]
		private ColorInfo m_colorInfoCritical;

		[SerializeField]
		private ColorInfo m_colorInfoFatalBlow;

		[SerializeField]
		private ColorInfo m_colorInfoGatheringTurn;

		[SerializeField]
		private ColorInfo m_colorInfoProvoke;

		[SerializeField]
		private ColorInfo m_colorInfoReduceDamage;

		[SerializeField]
		private ColorInfo m_colorInfoResistence;

		[SerializeField]
		private ColorInfo m_colorInfoAttackPointUp;

		[SerializeField]
		private ColorInfo m_colorInfoAttackPointDown;

		[SerializeField]
		private ColorInfo m_colorInfoFullCoolTime;

		[SerializeField]
		private ColorInfo m_colorInfoResetCoolTime;

		[SerializeField]
		private ColorInfo m_colorInfoPincerAttack;

		[SerializeField]
		private ColorInfo m_colorInfoIgnoreDefense;

		[SerializeField]
		private ColorInfo m_colorInfoCounterAttack;

		[SerializeField]
		private ColorInfo m_colorInfoRevive;

		[SerializeField]
		private ColorInfo m_colorInfoIncreaseAttributePerTurn;

		/// <summary>
		/// Found once in Initialize on this same GameObject; if no UIGradient is attached it stays
		/// null, and Play and PlayRevive then skip the color change.
		/// </summary>
		private UIGradient m_uiGradient;

		public override void Initialize()
		{
			base.Initialize();

			if (m_uiGradient == null)
			{
				m_uiGradient = GetComponent<UIGradient>();
			}
		}

		public void Play(string text, Vector3 startPos, GameLogic.BattleProcessorEvent eventType)
		{
			// A null result means the event has no color pair, so the base Play overload that
			// takes a color is used with white and the gradient is left untouched.
			ColorInfo colorInfo = GetColorInfo(eventType);
			if (colorInfo == null)
			{
				base.Play(text, startPos, Color.white);
				return;
			}

			if (m_uiGradient != null)
			{
				m_uiGradient.vertex1 = colorInfo.GradientColor1;
				m_uiGradient.vertex2 = colorInfo.GradientColor2;
			}
			// The gradient is written before Play so the label starts with the new colors.
			Play(text, startPos);
		}

		public void PlayRevive(Vector3 startPos)
		{
			if (m_uiGradient != null)
			{
				m_uiGradient.vertex1 = m_colorInfoRevive.GradientColor1;
				m_uiGradient.vertex2 = m_colorInfoRevive.GradientColor2;
			}
			// Unlike Play, the text comes from GameData's string table rather than from the
			// caller.
			Play(Singleton<GameData>.Instance.GetString(StringID.BattleEventResurrection), startPos);
		}

		private ColorInfo GetColorInfo(GameLogic.BattleProcessorEvent eventType)
		{
			// Any event type not listed here returns null, which makes Play fall back to white.
			switch (eventType)
			{
				case GameLogic.BattleProcessorEvent.CantRecovery:
					return m_colorInfoCantRecovery;
				case GameLogic.BattleProcessorEvent.Undamaged:
					return m_colorInfoUndamaged;
				case GameLogic.BattleProcessorEvent.Immun:
					return m_colorInfoImmun;
				case GameLogic.BattleProcessorEvent.Shield:
					return m_colorInfoShield;
				case GameLogic.BattleProcessorEvent.Miss:
					return m_colorInfoMiss;
				case GameLogic.BattleProcessorEvent.Critical:
					return m_colorInfoCritical;
				case GameLogic.BattleProcessorEvent.FatalBlow:
					return m_colorInfoFatalBlow;
				case GameLogic.BattleProcessorEvent.GatheringTurn:
					return m_colorInfoGatheringTurn;
				case GameLogic.BattleProcessorEvent.Provoke:
					return m_colorInfoProvoke;
				case GameLogic.BattleProcessorEvent.ReduceDamage:
					return m_colorInfoReduceDamage;
				case GameLogic.BattleProcessorEvent.Resistence:
					return m_colorInfoResistence;
				case GameLogic.BattleProcessorEvent.AttackPointUp:
					return m_colorInfoAttackPointUp;
				case GameLogic.BattleProcessorEvent.AttackPointDown:
					return m_colorInfoAttackPointDown;
				case GameLogic.BattleProcessorEvent.FullCoolTime:
					return m_colorInfoFullCoolTime;
				case GameLogic.BattleProcessorEvent.ResetCoolTime:
					return m_colorInfoResetCoolTime;
				case GameLogic.BattleProcessorEvent.PincerAttack:
					return m_colorInfoPincerAttack;
				case GameLogic.BattleProcessorEvent.IgnoreDefense:
					return m_colorInfoIgnoreDefense;
				case GameLogic.BattleProcessorEvent.CounterAttack:
					return m_colorInfoCounterAttack;
				case GameLogic.BattleProcessorEvent.IncreaseAttributePerTurn:
					return m_colorInfoIncreaseAttributePerTurn;
				default:
					return null;
			}
		}

		/// <summary>
		/// Serializable so the two colors can be edited per event in the inspector; GradientColor1
		/// goes to vertex1 and GradientColor2 to vertex2.
		/// </summary>
		[Serializable]
		public class ColorInfo
		{
			[SerializeField]
			public Color GradientColor1;

			[SerializeField]
			public Color GradientColor2;
		}
	}
}
