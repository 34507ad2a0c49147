/*
 * Tracks a town hall's stored gold as a value that grows with server time, from a starting amount
 * at a start moment up to a storage cap that is reached at a computed deadline. The hourly rate
 * and the cap come from level data in GameData, and the rate is raised by a gold technique bonus.
 * Level, bonus and server-supplied charge updates each adjust the deadline and then restart a
 * Unity InvokeRepeating poll. Every 30 seconds the poll recomputes FreeChargeGoldAmount and
 * reports it to a single subscriber once it reaches a minimum.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

namespace ProjectRpg
{
    public class TownHallInfo : MonoBehaviour
    {
		#region Field
		/// <summary>
		/// Threshold below which the periodic update does not raise OnActionRefreshFreeChargeGold.
		/// </summary>
		public const int MinimumTownHallGainGold = 150;

        /// <summary>
        /// Unity's InvokeRepeating, IsInvoking and CancelInvoke find the method by this string, so
        /// it must match OnInvokeUpdateTownHallGold exactly.
        /// </summary>
        private const string InvokeFuncName = "OnInvokeUpdateTownHallGold";

        /// <summary>
        /// Gold already held at m_startTime; gain since then is added on top of it.
        /// </summary>
        private int m_initialChargedGoldAmount = 0;

        /// <summary>
        /// Percentage bonus from the gold technique, applied to the base hourly collection.
        /// </summary>
        private int m_goldAddApplyValue = 0;

        /// <summary>
        /// Server time at which storage counts as full; once it passes, the amount is pinned to
        /// GoldStorageMax.
        /// </summary>
        private DateTime m_maxFreeChargeGoldTime;

        private DateTime m_startTime;
		#endregion
		#region Property
		public int Level { get; private set; }

        public int GoldStorageMax 
		{
			get
			{
				TownHallUpData townHallData = Singleton<GameData>.Instance.GetTownHallUpData((TownHallLevelID)Level);
				if( townHallData == null )
				{
					return 0;
				}
				return townHallData.GoldStorageMax;
			}
		}

		/// <summary>
		/// Any exception, such as a missing data entry for Level + 1, yields 0.
		/// </summary>
		public int NextLevelAddGoldStorage
		{
			get
			{
				try
				{
					TownHallUpData next = Singleton<GameData>.Instance.GetTownHallUpData((TownHallLevelID)(Level + 1));
					int nextMaxGold = next.GoldStorageMax;
					return nextMaxGold - GoldStorageMax;
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}

        public int GoldCollectionPerHour 
		{
			get
			{
				TownHallUpData townHallData = Singleton<GameData>.Instance.GetTownHallUpData((TownHallLevelID)Level);
				if (townHallData == null)
				{
					return 0;
				}
				// Integer math truncates, e.g. base 200 with a 15 bonus gives 200 * 115 / 100 =
				// 230.
				int goldPerHour = townHallData.GoldCollection * ( 100 + m_goldAddApplyValue ) / 100;
				return goldPerHour;
			}
		}

        public int FreeChargeGoldAmount { get; private set; }

		public TimeSpan MaxFreeChargeGoldRemainTime { get { return Singleton<ServerTime>.Instance.GetRemainTime(m_maxFreeChargeGoldTime, true); } }
		#endregion
		#region Action
		public event Action<int> OnActionRefreshFreeChargeGold;
		#endregion
		#region Method
		/// <summary>
		/// Assignment replaces any existing subscribers with this one handler.
		/// </summary>
		public void Initialize(Action<int> onActionRefreshFreeChargeGold)
        {
            OnActionRefreshFreeChargeGold = onActionRefreshFreeChargeGold;
            Level = 0;
			ApCreationSpdAdd = 0;
        }

        /// <summary>
        /// With isInit only the level is stored, with no deadline change or collector restart.
        /// </summary>
        public void SetTownHallLevel(int level, bool isInit = false)
        {
            if (isInit)
            {
                Level = level;
                return;
            }

            if ( level > Level )
            {
                // Computed before Level is updated, so GoldStorageMax here is still the old
                // level's capacity and the added time covers only the extra storage.
                TimeSpan addTime = GetAddRemainTimebyLevelUp(level);
                m_maxFreeChargeGoldTime += addTime;
            }

            Level = level;

            RefreshTownHallGoldCollector();
        }

        public void SetFreeChargeGold(int count, TimeSpan maxRemainTime)
        {
            m_initialChargedGoldAmount = count;
            m_maxFreeChargeGoldTime = Singleton<ServerTime>.Instance.GetEndTime(maxRemainTime);
            m_startTime = Singleton<ServerTime>.Instance.CurServerTime;
            RefreshTownHallGoldCollector();
        }

        public void SetAddGoldTechLevel(int level, bool isInit)
        {
            var addTech = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.TownHallGoldAdd, level);
            if (addTech == null)
            {
                m_goldAddApplyValue = 0;
                return;
            }

            m_goldAddApplyValue = addTech.InLevelApplyTechniqueValue;

            if (isInit)
                return;

            // The bonus is already updated, so the current charge and the time to fill the
            // remaining capacity both use the new rate; the deadline is then measured from now.
            int goldAmount = GoldStorageMax - GetChargeAmount();
            TimeSpan newTimeRemain = GetRemainTimeToGoldMax(goldAmount);

            m_maxFreeChargeGoldTime = Singleton<ServerTime>.Instance.GetEndTime(newTimeRemain);

            RefreshTownHallGoldCollector();
        }

        public void RefreshTownHallGoldCollector()
        {
            Scene scene = SceneManager.GetActiveScene();

            // At level 0 the collector only runs in the village scene.
            if (Level == 0)
            {
                if ( scene.name != SceneName.VillageScene.ToString() )
                {
                    return;
                }
            }

            if (MaxFreeChargeGoldRemainTime <= TimeSpan.Zero)
            {
                FreeChargeGoldAmount = GoldStorageMax;
                CancelInvoke(InvokeFuncName);
            }
            else
            {
                // Cancelling first keeps a single repeating call, which fires at once and then
                // every 30 seconds.
                if (IsInvoking(InvokeFuncName))
                {
                    CancelInvoke(InvokeFuncName);
                }
                InvokeRepeating(InvokeFuncName, 0.0f, 30.0f);
            }
        }

        public void StopTownHallGoldCollertor()
        {
            CancelInvoke(InvokeFuncName);
        }

		public void SetApCreationSpdAdd(int techLevel)
		{
			var addTech = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.ApCreationSpdAdd, techLevel);

			if (addTech == null)
			{
				ApCreationSpdAdd = 0;
				return;
			}

			ApCreationSpdAdd = addTech.InLevelApplyTechniqueValue;
		}

		public int ApCreationSpdAdd { get; private set; }
		#endregion
		#region Private
		/// <summary>
		/// Before the deadline the amount is accrued from m_startTime; after it the amount is the
		/// cap and polling stops.
		/// </summary>
		private void OnInvokeUpdateTownHallGold()
        {
            if (MaxFreeChargeGoldRemainTime <= TimeSpan.Zero)
            {
                FreeChargeGoldAmount = GoldStorageMax;
                CancelInvoke(InvokeFuncName);
            }
            else
            {
                TimeSpan passedTime = Singleton<ServerTime>.Instance.CurServerTime - m_startTime;
                FreeChargeGoldAmount = GetGainGold(passedTime.TotalSeconds);
            }

            if (OnActionRefreshFreeChargeGold != null && FreeChargeGoldAmount >= MinimumTownHallGainGold)
            {
                OnActionRefreshFreeChargeGold(FreeChargeGoldAmount);
            }
        }

        private int GetGainGold (double elapesedSec)
        {
            // Not capped here; the cap applies only through the deadline check. E.g. 100 initial,
            // 230 per hour, 1800 s elapsed gives 100 + floor(115) = 215.
            double gold = m_initialChargedGoldAmount + Math.Floor(GoldCollectionPerHour * elapesedSec / 3600.0);
            return (int)gold;
        }

        private TimeSpan GetAddRemainTimebyLevelUp(int nextLevel)
        {
            TownHallUpData next = Singleton<GameData>.Instance.GetTownHallUpData((TownHallLevelID)nextLevel);

            // A missing next level gives 0 capacity, so diff is not positive and no time is added.
            int nextMaxGold = next == null ? 0 : next.GoldStorageMax;

            int diff = nextMaxGold - GoldStorageMax;

            if (diff <= 0)
            {
                return TimeSpan.Zero;
            }

            return GetRemainTimeToGoldMax(diff);
        }

        private TimeSpan GetRemainTimeToGoldMax(int goldMaxAmount)
        {
            // A zero rate returns no time instead of dividing by zero.
            if(GoldCollectionPerHour == 0)
            {
                return TimeSpan.Zero;
            }

            // Cast to long before multiplying so large amounts do not overflow int; e.g. 1000 gold
            // at 230 per hour gives 3600000 / 230 = 15652 s.
            long sec = (long)goldMaxAmount * 3600 / GoldCollectionPerHour;

            return TimeSpan.FromSeconds(sec);
        }

        private int GetChargeAmount()
        {
            if (MaxFreeChargeGoldRemainTime <= TimeSpan.Zero)
            {
                return GoldStorageMax;
            }

            TimeSpan passedTime = Singleton<ServerTime>.Instance.CurServerTime - m_startTime;
            return GetGainGold(passedTime.TotalSeconds);
        }
		#endregion
	}
}
