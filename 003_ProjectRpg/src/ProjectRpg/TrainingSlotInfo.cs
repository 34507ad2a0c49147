/*
 * Tracks one character's progress in a training slot by spreading experience linearly over server
 * time. When the server reports the time left until the character's level is full, the class works
 * out how much experience has already been earned. It writes that experience into the character
 * info and keeps it as the start point. GetExpRate then interpolates from that start to the
 * level's required experience as the remaining time runs down.
 */
using Protocol;
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectRpg
{
	public class TrainingSlotInfo
	{
		#region Field
		/// <summary>
		/// Span over which experience is interpolated from m_startExp to m_maxExp; it is the
		/// remaining time at the last update, not the full level time.
		/// </summary>
		private TimeSpan m_maxExpTimeSpan;

		private float m_maxExp = 0.0f;

		private float m_startExp = 0.0f;

		private DateTime m_maxExpRemainTime;
		#endregion
		#region Property
		public long UID { get; private set; }
		public TimeSpan MaxExpRemainTime { get { return Singleton<ServerTime>.Instance.GetRemainTime(m_maxExpRemainTime, true); } }
		#endregion
		#region Method
		public TrainingSlotInfo(PkTrainingSlotInfo slotInfo)
		{
			RefreshSlotInfo(slotInfo);
		}

		public void SetSlotInfo(PkTrainingSlotInfo slotInfo)
		{
			RefreshSlotInfo(slotInfo);
		}

		/// <summary>
		/// Only the uid and span are reset; the other fields keep their values.
		/// </summary>
		public void Clear()
		{
			UID = 0;
			m_maxExpTimeSpan = TimeSpan.Zero;
		}

		public bool IsCanLvUp()
		{
			if(UID == 0 )
			{
				return false;
			}
			return MaxExpRemainTime <= TimeSpan.Zero;
		}

		public float GetExpRate()
		{
			GameCharacterInfo charInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(UID);
			if (charInfo == null)
			{
				return 0f;
			}

			var remainTime = MaxExpRemainTime;

			if (remainTime < TimeSpan.Zero)
			{
				remainTime = TimeSpan.Zero;
			}

			// E.g. a span of 3000 s with 1500 s left gives rate 0.5.
			float rate = 1.0f - ((float)remainTime.TotalSeconds / (float)m_maxExpTimeSpan.TotalSeconds);

			// A zero span makes the division above meaningless, so the rate is forced to 0 here.
			if (m_maxExpTimeSpan <= TimeSpan.Zero)
			{
				rate = 0.0f;
			}
 
			float gainExp = GetGainExp(rate) + m_startExp;
			// Continuing the example with start 2100 and max 3600: ceil(750) + 2100 = 2850, and
			// 2850 / 3600 ≈ 0.79.
			return gainExp / m_maxExp;
		}
		#endregion
		#region Private
		public void UpdateMaxExpTime(TimeSpan maxExpTimeSpan)
		{
			m_maxExpRemainTime = Singleton<ServerTime>.Instance.GetEndTime(maxExpTimeSpan);
			m_maxExpTimeSpan = maxExpTimeSpan;
			// If the character is not found, SetExp returns early and the previous experience
			// values stay.
			GameCharacterInfo charInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(UID);
			SetExp(charInfo, maxExpTimeSpan);
		}

		public void RefreshByEvolution()
		{
			var charInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(UID);
			SetExp(charInfo);

			double expPerSec = Singleton<TrainingCenterManager>.Instance.GainExpPerHour / 3600.0;
			// E.g. max 5000, start 1000 and 1800 exp per hour (0.5 per second) give 8000 s. The
			// character info is used without a null check.
			double secondsOfMax = Math.Round((m_maxExp - m_startExp) / expPerSec);

			m_maxExpTimeSpan = TimeSpan.FromSeconds(secondsOfMax);
			m_maxExpRemainTime = Singleton<ServerTime>.Instance.GetEndTime(m_maxExpTimeSpan);
		}

		private void RefreshSlotInfo(PkTrainingSlotInfo slotInfo)
		{
			if (slotInfo == null || slotInfo.CharacterUid == 0)
			{
				Clear();
				return;
			}
			UID = slotInfo.CharacterUid;
			UpdateMaxExpTime(slotInfo.MaxExpRemainTime);
		}

		private void SetExp(GameCharacterInfo characterInfo, TimeSpan maxExpTimeSpan)
		{
			if (characterInfo == null)
				return;

			m_maxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(characterInfo.Level, characterInfo.Rank);
		
			double expPerSec = Singleton<TrainingCenterManager>.Instance.GainExpPerHour / 3600.0;

			double secondsOfMax = Math.Round(m_maxExp / expPerSec);
			TimeSpan maxExpTime = TimeSpan.FromSeconds(secondsOfMax);

			// Full time minus remaining time is the time already trained. E.g. need 3600 at 0.5
			// per second gives 7200 s; with 3000 s left, 4200 s elapsed gives 2100 exp.
			TimeSpan remaider = maxExpTime - maxExpTimeSpan;
			double secondsElapsed = expPerSec * remaider.TotalSeconds;
			
			characterInfo.UpdateLevelExp(characterInfo.Level, (int)secondsElapsed);
			m_startExp = characterInfo.Exp;
		}

		private void SetExp(GameCharacterInfo characterInfo)
		{
			m_maxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(characterInfo.Level, characterInfo.Rank);
			m_startExp = characterInfo.Exp;
		}

		private int GetGainExp(float rate)
		{
			float delta = m_maxExp - m_startExp;
			// Rounded up, so any positive rate yields at least 1 exp when experience remains.
			return Mathf.CeilToInt(delta * rate);
		}
		#endregion
	}
}
