/*
 * Row in the event world list. SetupUI stores a DimensionWorldInfo and a selection callback, shows
 * the last dungeon's boss in the slot with a name built from it, and sets the selection mark. For
 * timed worlds it also starts a remaining-time update once a second. Clicking the row passes its
 * world id to the callback, and closing cancels the timer and clears all state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 월드 이벤트 리스트 아이템
    /// </summary>
    public class DimensionWorldEventListItemUI : BaseUI
    {
        #region SerializeField

        [SerializeField] WorldMapSelectDungeonEnemySlot m_bossSlotUI;
        [SerializeField] Text m_worldNameText;
        [SerializeField] GameObject m_staRemainTimeObj;
        [SerializeField] Text m_remainTimeText;
        [SerializeField] GameObject m_selectMark;

        #endregion

        /// <summary>
        /// Reads None until SetupUI has stored world info, and again after Clear.
        /// </summary>
        public WorldID WorldID
        {
            get
            {
                if (m_worldInfo == null)
                    return WorldID.None;

                return m_worldInfo.WorldID;
            }
        }

        /// <summary>
        /// Holds only the callback from the latest SetupUI, because assigning replaces it rather
        /// than adding to it.
        /// </summary>
        private event System.Action<WorldID> OnActionSelectWorld;

        private DimensionWorldInfo m_worldInfo;

        /// <summary>
        /// 월드 이벤트 리스트 아이템 정보 세팅
        /// </summary>
        public void SetupUI(DimensionWorldInfo worldInfo, bool isSelected, System.Action<WorldID> actionSelectWorld)
        {
            // Clear runs first, so null or incomplete input leaves an empty row with no callback.
            Clear();

            if (worldInfo == null || worldInfo.WorldData == null)
                return;

            OnActionSelectWorld = actionSelectWorld;

            m_worldInfo = worldInfo;
            SetBossInfoUI();
            m_staRemainTimeObj.SetActive(m_worldInfo.IsUseRemainTime);
            SetSelectMark(isSelected);
            
            if (m_worldInfo.IsUseRemainTime)
                InvokeRepeating("OnInvokeUpdateRemainTime", 0, 1.0f);
        }

        /// <summary>
        /// 월드맵 선택 마크 활성화, 비활성화
        /// </summary>
        public void SetSelectMark(bool isActive)
        {
            m_selectMark.SetActive(isActive);
        }

        /// <summary>
        /// 해당 UI 클릭시
        /// </summary>
        public void OnClickUI()
        {
            // A row without world info ignores clicks.
            if (m_worldInfo == null)
                return;

            if (OnActionSelectWorld != null)
                OnActionSelectWorld.Invoke(m_worldInfo.WorldID);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            CancelInvoke("OnInvokeUpdateRemainTime");
            Clear();
        }

        private void Clear()
        {
            m_worldInfo = null;
            m_worldNameText.text = string.Empty;
            m_remainTimeText.text = string.Empty;

            OnActionSelectWorld = null;
        }

        private void OnInvokeUpdateRemainTime()
        {
            // Skips ticks after Clear and for worlds without a time limit.
            if (m_worldInfo == null || m_worldInfo.IsUseRemainTime == false)
                return;

            m_remainTimeText.text = Singleton<GameData>.Instance.GetTimeSpanString(m_worldInfo.RemainTime, true);
        }

        private void SetBossInfoUI()
        {
            // For a world with no last dungeon nothing is filled in, and the name stays empty from
            // Clear.
            var dungeonStateInfo = m_worldInfo.GetLastDungeonStateInfo();
            if (dungeonStateInfo == null)
                return;

            var dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonStateInfo.DungeonID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + dungeonStateInfo.DungeonID);
                return;
            }

            // Prefers the last stage's boss. Failing that, it logs and falls back to that stage's
            // first respawn.
            var respawnData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
            if (respawnData == null)
            {
                DalnoTix.LogError("error day of week list box ui : not found boss respawn data : " + dungeonStateInfo.DungeonID);
                respawnData = Singleton<GameData>.Instance.GetLastStageFirstRespawnData(dungeonLevelData);
            }
            m_bossSlotUI.SetCharacter(respawnData);

            var characterData = m_bossSlotUI.CharacterData;
            // If the slot has a character, the name is the secret dungeon info format string
            // filled with that character's name. Otherwise it is the world's own name.
            if (characterData != null)
            {
                m_worldNameText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo), Singleton<GameData>.Instance.GetString(m_bossSlotUI.CharacterData.Name));
            }
            else if(m_worldInfo != null)
            {
                m_worldNameText.text = Singleton<GameData>.Instance.GetString(m_worldInfo.WorldData.Name);
            }
        }
    }
}
