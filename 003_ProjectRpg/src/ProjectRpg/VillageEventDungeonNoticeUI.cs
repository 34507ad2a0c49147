/*
 * Shows a countdown alarm for the currently open event dungeon and reports taps on it. SetupUI
 * takes the current info from WorldInfoManager; later updates arrive through
 * OnActionOpenEventDungeon, which OnChainActions subscribes. Every update or visit-mode change
 * runs Refresh. Refresh shows the alarm only if time remains, the world type is a defined
 * WorldType, the village is not in visit mode and the unlocking dungeon is cleared. It then ticks
 * the remaining time every second and hides itself when the time runs out.
 */
namespace ProjectRpg
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    public class VillageEventDungeonNoticeUI : BaseUI 
    {

        [SerializeField]
        GameObject decoObject;

        [SerializeField]
        private Text m_remainTime;

        private OpenEventDungeonInfo m_openEventDungeonInfo;
        private WorldType           m_worldType;
        private bool                m_isVisitMode;

        public event Action<WorldType, WorldID> OnActionClickEventDungeonAlarm;

        public override void Initialize()
        {
            base.Initialize();
            // Stays hidden until SetupUI supplies info and Refresh decides.
            SetActive(false);
        }

        public void SetupUI(bool isVisitMode)
        {
            m_isVisitMode = isVisitMode;
            SetInfo(Singleton<WorldInfoManager>.Instance.GetOpenEventDungeonInfo());
        }

        public void SetVisitMode(bool isVisitMode)
        {
            m_isVisitMode = isVisitMode;
            // Refresh reads m_openEventDungeonInfo, so SetupUI or an update event must have set it
            // before this is called.
            Refresh();
        }

        public void OnClick()
        {
            if (OnActionClickEventDungeonAlarm != null)
            {
                // A tap reports the stored world type together with WorldID.None.
                OnActionClickEventDungeonAlarm(m_worldType, WorldID.None);
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<WorldInfoManager>.Instance.OnActionOpenEventDungeon += SetInfo;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Once the application is quitting, the singleton is not touched.
            if (Singleton<WorldInfoManager>.IsApplicationIsQuitting == false)
            {
                Singleton<WorldInfoManager>.Instance.OnActionOpenEventDungeon -= SetInfo;
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Stops the countdown and drops the tap listeners and the stored info.
            CancelInvoke();
            OnActionClickEventDungeonAlarm = null;
            m_openEventDungeonInfo = null;
        }

        private void SetInfo(OpenEventDungeonInfo openEventDungeonInfo)
        {
            m_openEventDungeonInfo = openEventDungeonInfo;
            Refresh();
        }

        private void Refresh()
        {
            // Cancelling first keeps repeated Refresh calls from stacking countdown timers.
            CancelInvoke();
            SetActive(false);

            bool canPlayDimensionGate = CanPlayDimensionGate();

            // The world type must be a defined enum value, because it is cast to WorldType below.
            if (m_openEventDungeonInfo.RemainTime <= TimeSpan.Zero ||
                !Enum.IsDefined(typeof(WorldType), m_openEventDungeonInfo.WorldType) ||
                m_isVisitMode == true ||
                canPlayDimensionGate == false)
            {
                return;
            }

            SetActive(true);
            m_worldType = (WorldType)m_openEventDungeonInfo.WorldType;
            // The decoration is shown only for WorldType.Event.
            decoObject.SetActive(m_worldType == WorldType.Event);
            // A delay of 0 writes the text at once, then every second after that; the method is
            // invoked by name, so the string must match the method name exactly.
            InvokeRepeating("InvokeUpdateRemainTime", 0.0f, 1.0f);
        }

        private void InvokeUpdateRemainTime()
        {
            if (m_openEventDungeonInfo.RemainTime <= TimeSpan.Zero)
            {
                // On expiry the alarm stops ticking, hides itself and asks WorldInfoManager to
                // refresh the event dungeon notice info.
                CancelInvoke();
                SetActive(false);
                Singleton<WorldInfoManager>.Instance.RefreshEventDungeonNoticeInfo();
            }
            else
            {   
                m_remainTime.text = Singleton<GameData>.Instance.GetTimeSpanString(m_openEventDungeonInfo.RemainTime, true);
            }
        }

        private bool CanPlayDimensionGate()
        {
            // The constant holds a DungeonID stored as a float, and the cast truncates it; a value
            // of zero or below returns false.
            float unlockDungeonValue = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);
            if (unlockDungeonValue <= 0.0f)
            {
                return false;
            }

            DungeonID unlockDungeonID = (DungeonID)unlockDungeonValue;
            DungeonStateInfo stateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(unlockDungeonID);
            if (null == stateInfo)
            {
                return false;
            }

            // The alarm can appear only once this scenario dungeon is cleared.
            return stateInfo.IsClear;
        }
    }
}
