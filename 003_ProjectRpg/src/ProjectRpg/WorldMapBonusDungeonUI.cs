/*
 * Shows one bonus dungeon marker on the world map. SetupUI places the marker at a local position
 * and stores the dungeon state. It writes the same title into three state panels and then shows
 * either the locked or the battle panel. A null state still shows the marker, locked and with a
 * default name, and selecting it then opens a system dialog instead of raising
 * OnActionSelectDungeon. The cleared panel is only ever hidden by the shown code.
 */
namespace ProjectRpg
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class WorldMapBonusDungeonUI : BaseUI
    {
        /// <summary>
        /// Groups the root object and title text of one visual state so the three states can be
        /// toggled and titled the same way.
        /// </summary>
        [Serializable]
        public class StateUI
        {
            public GameObject RootObject;
            public Text Title;
        }

        [SerializeField]
        private StateUI m_lockedStateUI;

        [SerializeField]
        private StateUI m_battleStateUI;

        [SerializeField]
        private StateUI m_clearedStateUI;

        private global::WeakReference<DungeonStateInfo> m_weakDungeonStateInfo = new global::WeakReference<DungeonStateInfo>(null);

        /// <summary>
        /// Falls back to DungeonID.None when no state is held; SetDungeonName uses this value as
        /// its lookup key.
        /// </summary>
        public DungeonID DungeonID
        {
            get
            {
                if (this.DungeonStateInfo == null)
                {
                    return DungeonID.None;
                }

                return this.DungeonStateInfo.DungeonID;
            }
        }

        public DungeonStateInfo DungeonStateInfo
        {
            get { return m_weakDungeonStateInfo.Target; }
            private set { m_weakDungeonStateInfo.Target = value; }
        }

        public event System.Action<DungeonID> OnActionSelectDungeon;

        /// <summary>
        /// The state must be stored before SetDungeonName runs, because the name lookup reads
        /// DungeonID from it. The object is activated even when info is null.
        /// </summary>
        public void SetupUI(DungeonStateInfo info, Vector3 pos)
        {
            base.gameObject.SetActive(true);

            this.transform.localPosition = pos;

            this.DungeonStateInfo = info;

            SetDungeonName();

            if (info == null)
            {
                SetLockState();
                return;
            }

            if (this.DungeonStateInfo.State == DungeonStateInfo.DungeonState.Lock)
            {
                SetLockState();
            }
            else
            {
                SetBattleState();
            }
        }

        /// <summary>
        /// Handler for selecting the marker. With no state it only shows the treasure description
        /// dialog; otherwise subscribers receive the dungeon ID.
        /// </summary>
        public void OnSelectDungeon()
        {
            if (this.DungeonStateInfo == null)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.DescDungeonTreasure), null);
                return;
            }

            if (this.OnActionSelectDungeon != null)
            {
                this.OnActionSelectDungeon(this.DungeonID);
            }
        }

        private void SetLockState()
        {
            m_lockedStateUI.RootObject.SetActive(true);
            m_battleStateUI.RootObject.SetActive(false);
            m_clearedStateUI.RootObject.SetActive(false);
        }

        private void SetBattleState()
        {
            m_lockedStateUI.RootObject.SetActive(false);
            m_battleStateUI.RootObject.SetActive(true);
            m_clearedStateUI.RootObject.SetActive(false);
        }

        /// <summary>
        /// Starts from a fixed default title and replaces it with the dungeon's own name when
        /// GetDungeonData finds an entry. For example, with a null state DungeonID is None, and if
        /// no data comes back for it the default title is shown.
        /// </summary>
        private void SetDungeonName()
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(this.DungeonID);

            string stageName = Singleton<GameData>.Instance.GetString(StringID.NameBattleWorldFarmingName1);
            if (dungeonData != null)
            {
                stageName = Singleton<GameData>.Instance.GetString(dungeonData.Name);
            }

            m_lockedStateUI.Title.text = stageName;
            m_battleStateUI.Title.text = stageName;
            m_clearedStateUI.Title.text = stageName;
        }
    }
}
