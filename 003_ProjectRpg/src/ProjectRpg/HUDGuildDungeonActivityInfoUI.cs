/*
 * Shows guild dungeon activity on the HUD: a row of slots, one per guild dungeon, each with the
 * boss icon of that dungeon's last stage, plus the name of the active dungeon.
 * GuildDungeonActivityInfoUI binds dungeons to slots once in Initialize. Its SetupUI later moves
 * the selection mark to the slot whose DungeonID matches the active dungeon.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonActivityInfoSlotUI : BaseUI
    {
        [SerializeField]
        private RawImage m_icon = null;
        [SerializeField]
        private GameObject m_selectMark = null;

        /// <summary>
        /// The dungeon bound to this slot, or None when the slot is unbound;
        /// GuildDungeonActivityInfoUI compares it with the active dungeon.
        /// </summary>
        public DungeonID DungeonID { get; private set; }

        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();
            DungeonID = DungeonID.None;
        }

        public void SetupUI(DungeonData dungeonData)
        {
            // A null dungeon leaves the slot unbound and its icon and mark unchanged.
            if (dungeonData == null)
            {
                DungeonID = DungeonID.None;
                return;
            }

            DungeonID = dungeonData.ID;

            SetBossIcon();
            // A newly bound slot starts without the mark.
            SetActiveSlot(false);
        }

        public void SetActiveSlot(bool isActive)
        {
            m_selectMark.SetActive(isActive);
        }

        private void SetBossIcon()
        {
            // The icon lookup goes from dungeon level data to the last stage's boss respawn to
            // that character's data. A missing step logs an error and leaves the icon as it was.
            var dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(DungeonID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + DungeonID);
                return;
            }

            var respawnData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
            if (respawnData == null)
            {
                DalnoTix.LogError("error guild dungeon activity info slot ui : not found boss respawn data : " + DungeonID);
                // Without a boss entry, the last stage's first respawn is used instead.
                respawnData = Singleton<GameData>.Instance.GetLastStageFirstRespawnData(dungeonLevelData);
                if (respawnData == null)
                {
                    return;
                }
            }

            var characterData = Singleton<GameData>.Instance.GetCharacterData(respawnData.ChrId);
            if (characterData == null)
            {
                DalnoTix.LogError("not found character Data : " + respawnData.ChrId);
                return;
            }
            Texture2D characterIcon = GameData.GetCharacterIcon(characterData);
            // The icon object is hidden when no texture is found.
            m_icon.gameObject.SetActive(characterIcon != null);
            m_icon.texture = characterIcon;
        }
    }

    public class GuildDungeonActivityInfoUI : BaseUI
    {
        [SerializeField]
        private Text m_dungeonNameText = null;
        [SerializeField]
        private GuildDungeonActivityInfoSlotUI[] m_activityInfoSlotUIs = null;

        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();

            var dungeonDatas = Singleton<GameData>.Instance.GetGuildDungeonDataList();
            if (dungeonDatas != null)
            {
                // Dungeons bind to slots by index, and dungeons beyond the slot count are ignored;
                // 4 dungeons with 3 slots bind only the first 3.
                for (int i = 0; i < dungeonDatas.Count; ++i)
                {
                    if (i >= m_activityInfoSlotUIs.Length)
                    {
                        break;
                    }

                    m_activityInfoSlotUIs[i].SetupUI(dungeonDatas[i]);
                }
            }
            m_dungeonNameText.text = string.Empty;
        }

        public void SetupUI(DungeonID activeDungeonID)
        {
            var dungeonData = Singleton<GameData>.Instance.GetDungeonData(activeDungeonID);
            // An unknown dungeon id shows no name.
            m_dungeonNameText.text = dungeonData != null ? Singleton<GameData>.Instance.GetString(dungeonData.Name) : string.Empty;
            foreach (var slotUI in m_activityInfoSlotUIs)
            {
                if (slotUI == null)
                {
                    continue;
                }
                // Only slots whose DungeonID equals the active id show the mark, and null slots
                // are skipped.
                slotUI.SetActiveSlot(slotUI.DungeonID == activeDungeonID);
            }
        }
    }
}
