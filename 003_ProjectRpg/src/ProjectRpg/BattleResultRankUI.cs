/*
 * Shows the star rank earned on the result screen, but only for a won scenario battle in a
 * non-bonus dungeon with known state. Initialize hides every star and the panel. SetupUI lights
 * stars up to the dungeon's current clear rank and plays a sound for each lit star, and
 * OnCompletedTweeners stops all the sounds.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class BattleResultRankUI : BaseUI
    {
        #region inspector property
        [SerializeField] private GameObject[] m_stars = null;
        [SerializeField] private UISound[] m_starSounds = null;
        #endregion

        #region BaseUI methods
        public override void Initialize()
        {
            foreach (GameObject star in m_stars)
            {
                star.SetActive(false);
            }

            SetActive(false);
        }
        #endregion

        #region public methods
        public void SetupUI(WorldType worldType, bool isWin, DungeonID dungeonID)
        {
            if (m_stars == null)
            {
                return;
            }

            // Non-scenario worlds and losses leave the panel hidden, as Initialize left it.
            if (worldType != WorldType.Scenario || isWin == false)
            {
                return;
            }

            if (ScenarioWorldManager.IsBonusDungeonID(dungeonID) == true)
            {
                return;
            }

            DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);
            if (dungeonStateInfo == null)
            {
                return;
            }

            SetActive(true);

            int curClearRank = dungeonStateInfo.CurClearRank;

            for (int i = 0; i < m_stars.Length; ++i)
            {
                GameObject star = m_stars[i];

                // Star i is lit when the clear rank is at least i+1, so rank 2 with three stars
                // lights the first two.
                bool isActive = (curClearRank >= (i + 1));
                star.SetActive(isActive);

                if (isActive == true)
                {
                    // Sounds are matched by index, so m_starSounds must have at least as many
                    // entries as m_stars.
                    m_starSounds[i].Play();
                }
            }
        }

        public void OnCompletedTweeners()
        {
            foreach (UISound starSound in m_starSounds)
            {
                starSound.Stop();
            }
        }
        #endregion
    }
}
