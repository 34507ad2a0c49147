/*
 * Shows one regular dungeon node on the world map. SetupUI hides the node when info is null.
 * Otherwise it picks the reward image for the node's stage number from the array that matches the
 * world type. It then stores the state and, reading from it, sets boss or normal art, the stage
 * label and the clear stars, and finally chooses the locked, battle or cleared panel. Each of the
 * three panels has its own boss image, normal image and stage label, so every setter writes all
 * three, keeping them consistent whichever panel is visible. Selecting the node raises
 * OnActionSelectDungeon with the stored dungeon ID.
 */
namespace ProjectRpg
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class WorldMapDungeonUI : BaseUI
    {
        [Serializable]
        public class LockedDungeonUI
        {
            public GameObject RootObject;
            public GameObject BossImage;
            public GameObject NormalImage;

            public Text StageNum;
        }

        [Serializable]
        public class BattleDungeonUI
        {
            public GameObject RootObject;
            public GameObject BossImage;
            public GameObject NormalImage;

            public Text StageNum;
        }

        [Serializable]
        public class ClearedDungeonUI
        {
            public GameObject RootObject;
            public GameObject BossImage;
            public GameObject NormalImage;
            public GameObject StarsRootObject;
            /// <summary>
            /// Star objects in display order; SetClearRank turns on the first rank-many of them.
            /// </summary>
            public GameObject[] Stars;

            public Text StageNum;
        }

        [SerializeField]
        private LockedDungeonUI m_lockedDungeonUI;

        [SerializeField]
        private BattleDungeonUI m_battleDungeonUI;

        [SerializeField]
        private ClearedDungeonUI m_clearedDungeonUI;

        /// <summary>
        /// Per-stage reward images for scenario worlds, indexed by stage number minus one;
        /// m_hellGateRewardImages plays the same role for hell gate worlds.
        /// </summary>
        [SerializeField]
        private GameObject[] m_rewardImages;

        [SerializeField]
        private GameObject[] m_hellGateRewardImages;

        private global::WeakReference<DungeonStateInfo> m_weakDungeonStateInfo = new global::WeakReference<DungeonStateInfo>(null);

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
        /// The reward images are set before the state is stored because they use the info argument
        /// directly. Every call after the assignment reads DungeonStateInfo and depends on it being
        /// set here. Stars are visible only for scenario worlds.
        /// </summary>
        public void SetupUI(DungeonStateInfo info, Vector3 pos)
        {
            base.gameObject.SetActive((info != null));

            if (info == null)
            {
                return;
            }

            // World types other than Scenario and HellGate leave both reward image sets as they
            // were.
            switch (info.WorldType)
            {

                case WorldType.Scenario:
                    {
                        SetScenarioDungeonUI(info);
                    }
                    break;

                case WorldType.HellGate:
                    {
                        SetHellGateDungeonUI(info);
                    }
                    break;
            }

            this.transform.localPosition = pos;

            this.DungeonStateInfo = info;
            SetBossState();
            SetDungeonName();
            SetClearRank(info.MaxClearRank, info.WorldType == WorldType.Scenario);

            if (this.DungeonStateInfo.State == DungeonStateInfo.DungeonState.Lock)
            {
                SetLockState();
            }
            else
            {
                SetBattleState();
            }
        }

        public void OnSelectDungeon()
        {
            if (this.OnActionSelectDungeon != null)
            {
                this.OnActionSelectDungeon(this.DungeonID);
            }
        }

        /// <summary>
        /// The stage number is the ID modulo 100: an ID whose integer value is 1203 gives 3, so
        /// only index 2 is shown. The parent of the first image is hidden when the number exceeds
        /// the array length, for example 7 with five images. A number of 0 matches no index, so all
        /// images are off while the parent stays visible. All hell gate images are turned off.
        /// </summary>
        private void SetScenarioDungeonUI(DungeonStateInfo info)
        {
            int number = ((int)info.DungeonID % 100);

            if (m_rewardImages.Length > 0)
            {
                for (int cnt = 0; cnt < m_rewardImages.Length; ++cnt)
                {
                    m_rewardImages[cnt].SetActive(cnt == (number - 1));
                }

                if (m_rewardImages[0].transform.parent != null)
                {
                    m_rewardImages[0].transform.parent.gameObject.SetActive(number <= m_rewardImages.Length);
                }
            }

            foreach (GameObject obj in m_hellGateRewardImages)
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// Same steps as SetScenarioDungeonUI, with the roles of the two image arrays swapped.
        /// </summary>
        private void SetHellGateDungeonUI(DungeonStateInfo info)
        {
            int number = ((int)info.DungeonID % 100);

            if (m_hellGateRewardImages.Length > 0)
            {
                for (int cnt = 0; cnt < m_hellGateRewardImages.Length; ++cnt)
                {
                    m_hellGateRewardImages[cnt].SetActive(cnt == (number - 1));
                }

                if (m_hellGateRewardImages[0].transform.parent != null)
                {
                    m_hellGateRewardImages[0].transform.parent.gameObject.SetActive(number <= m_hellGateRewardImages.Length);
                }
            }

            foreach (GameObject obj in m_rewardImages)
            {
                obj.SetActive(false);
            }
        }

        private void SetLockState()
        {
            m_battleDungeonUI.RootObject.SetActive(false);
            m_clearedDungeonUI.RootObject.SetActive(false);
            m_lockedDungeonUI.RootObject.SetActive(true);
        }

        /// <summary>
        /// Not locked: a cleared dungeon shows the cleared panel and an uncleared one the battle
        /// panel, so exactly one of the two is active.
        /// </summary>
        private void SetBattleState()
        {
            bool result = true;

            m_lockedDungeonUI.RootObject.SetActive(false);
            m_battleDungeonUI.RootObject.SetActive(!this.DungeonStateInfo.IsClear);
            m_clearedDungeonUI.RootObject.SetActive(this.DungeonStateInfo.IsClear == result);
        }

        private void SetBossState()
        {
            m_lockedDungeonUI.BossImage.SetActive(this.DungeonStateInfo.IsBoss);
            m_battleDungeonUI.BossImage.SetActive(this.DungeonStateInfo.IsBoss);
            m_clearedDungeonUI.BossImage.SetActive(this.DungeonStateInfo.IsBoss);

            m_lockedDungeonUI.NormalImage.SetActive(!this.DungeonStateInfo.IsBoss);
            m_battleDungeonUI.NormalImage.SetActive(!this.DungeonStateInfo.IsBoss);
            m_clearedDungeonUI.NormalImage.SetActive(!this.DungeonStateInfo.IsBoss);
        }

        /// <summary>
        /// The label is the stage number alone for hell gate worlds and the world ID plus stage
        /// number otherwise, so world 12 with dungeon value 1203 gives "12 - 3". If the dungeon
        /// data is missing, an error is logged and the labels keep their previous text.
        /// </summary>
        private void SetDungeonName()
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(this.DungeonID);
            if (dungeonData == null)
            {
                DalnoTix.LogError("not found dungeon data : " + this.DungeonID);
                return;
            }

            int stageNumber = (int)this.DungeonID;
            stageNumber %= 100;

            int worldId = (int)dungeonData.WorldID;

            if (this.DungeonStateInfo.WorldType == WorldType.HellGate)
            {
                m_lockedDungeonUI.StageNum.text = string.Format("{0}", stageNumber);
                m_battleDungeonUI.StageNum.text = string.Format("{0}", stageNumber);
                m_clearedDungeonUI.StageNum.text = string.Format("{0}", stageNumber);
            }
            else
            {
                m_lockedDungeonUI.StageNum.text = string.Format("{0} - {1}", worldId, stageNumber);
                m_battleDungeonUI.StageNum.text = string.Format("{0} - {1}", worldId, stageNumber);
                m_clearedDungeonUI.StageNum.text = string.Format("{0} - {1}", worldId, stageNumber);
            }
        }

        /// <summary>
        /// The star at index cnt is on when rank is at least cnt + 1, so rank 2 with three stars
        /// lights the first two, and rank 0 or below lights none. Stars are set even while their
        /// root is hidden.
        /// </summary>
        private void SetClearRank(int rank, bool isVisible)
        {
            m_clearedDungeonUI.StarsRootObject.SetActive(isVisible);

            for (int cnt = 0; cnt < m_clearedDungeonUI.Stars.Length; ++cnt)
            {
                var obj = m_clearedDungeonUI.Stars[cnt];
                var active = rank >= (cnt + 1);
                obj.SetActive(active);
            }
        }
    }
}
