/*
 * Fills a popup for the building fetched by a fixed ID: whether the player meets its opening
 * level, its production interval, storage text, description and icon. Initialize reads the data
 * once. Update then rewrites a countdown text each frame from VillageInfoManager until the
 * remaining time goes negative, after which it shows "Max" and stops updating.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ProjectRpg
{
    public class RubyFountainUI : PopupBaseUI
    {
        [SerializeField]
        private GameObject m_reqLv;
        [SerializeField]
        private RawImage m_image;
        [SerializeField]
        private Text m_reqLvText;
        [SerializeField]
        private Text m_chargeInfoText;
        [SerializeField]
        private Text m_remainTimeText;
        [SerializeField]
        private Text m_maxCountText;
        [SerializeField]
        private Text m_descText;

        private TimeSpan m_remainTime;
        /// <summary>
        /// Set by Initialize and cleared once the countdown has run out; Update does nothing while
        /// it is false.
        /// </summary>
        private bool m_isNeedUpdate;

        public override void Initialize()
        {
            base.Initialize();
            m_isNeedUpdate = true;
            BuildingData buildingData =
                Singleton<GameData>.Instance.
                    GetBuildingData(BuildingID.VillageRubySpring);
            SetUp(buildingData);
        }

        private void SetUp(BuildingData data)
        {
            if (data == null) return;
            // The level-requirement marker shows only while the player's level is below the
            // building's opening level.
            m_reqLv.SetActive(
                (Singleton<PlayerInfo>.Instance.Level < data.OpenUserLevel));
            m_reqLvText.text =
                string.Format(
                    Singleton<GameData>.Instance.
                        GetString(StringID.UiPopupVillageOpenConditionDesc2),
                    data.OpenUserLevel);
            SetChargeInfo();
            m_maxCountText.text = 
                string.Format(
                    Singleton<GameData>.Instance.
                        GetString(StringID.UiPopupRubySpringStorageMax),
                        6);
            m_descText.text = Singleton<GameData>.Instance.GetString(data.Desc);
            m_image.texture = Singleton<GameData>.Instance.
                GetImage(data.Icon, false);
        }

        protected override void OnEventBackButton()
        {
            this.DestroyUI();
        }

        private void SetChargeInfo()
        {
            // The interval is in minutes. For example, 150 puts 150/60 = 2 into the produce string
            // and appends a minute part of 30, while 120 shows only the hours.
            int totalMin = Singleton<VillageInfoManager>.Instance.
                GetRubySpringProduceTime();
            m_chargeInfoText.text =
                string.Format(Singleton<GameData>.Instance.
                    GetString(StringID.UiPopupRubySpringProduce), totalMin / 60);
            if (totalMin % 60 != 0)
            {
                string min = string.Format(
                    Singleton<GameData>.Instance.GetString(StringID.UiCommonMinute), totalMin % 60);
                m_chargeInfoText.text = string.Format("{0} {1}", m_chargeInfoText.text, min);
            }
        }

        

        private void Update()
        {
            if (!m_isNeedUpdate)
                return;
            m_remainTime = Singleton<VillageInfoManager>.Instance.
                MaxFreeChargeCashRemainTime;
            // Hours come from floored TotalHours, so spans over a day keep counting up; 1 day 2 h
            // 5 min 9 s prints 26 : 05 : 09, while minutes and seconds are the TimeSpan
            // components.
            m_remainTimeText.text =
                string.Format("({0} {1:D2} : {2:D2} : {3:D2})",
                    Singleton<GameData>.Instance.
                        GetString(StringID.UiPopupDimensionGateDungeonRemainTime),
                    (int)Math.Floor(m_remainTime.TotalHours),
                    m_remainTime.Minutes,
                    m_remainTime.Seconds);

            // The countdown text is written first; a negative span overwrites it with "Max", and
            // with the flag cleared, later frames leave it alone.
            if (m_remainTime < TimeSpan.Zero)
            {
                m_isNeedUpdate = false;
                m_remainTimeText.text = "Max";
            }
        }
    }
}
