/*
 * One world's layout on the map: its WorldID and the transforms that mark its dungeon and bonus
 * dungeon spots. Initialize copies the spots' local positions into lists, and WorldMapUI reads
 * these to place its pooled spot UIs. Closing empties the lists, so Initialize must run again
 * before they are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WorldMapWorldUI : BaseUI
    {
        [SerializeField]
        private WorldID m_worldID;
        public WorldID WorldID { get { return m_worldID; } }

        [SerializeField]
        private Transform[] m_dungeonSpotTransforms;
        /// <summary>
        /// Counts come from the serialized arrays, so they do not depend on Initialize having run.
        /// </summary>
        public int DungeonSpotCount { get { return m_dungeonSpotTransforms.Length; } }

        [SerializeField]
        private Transform[] m_bonusDungeonSpotTransforms;
        public int BonusDungeonSpotCount { get { return m_bonusDungeonSpotTransforms.Length; } }

        private List<Vector3> m_dungeonSpotPositionList = new List<Vector3>();
        private List<Vector3> m_bonusDungeonSpotPositionList = new List<Vector3>();

        // interface
        public override void Initialize()
        {
            base.Initialize();

            m_dungeonSpotPositionList.Clear();
            for (int i = 0; i < m_dungeonSpotTransforms.Length; ++i)
            {
                m_dungeonSpotPositionList.Add(m_dungeonSpotTransforms[i].localPosition);
            }

            m_bonusDungeonSpotPositionList.Clear();
            for (int i = 0; i < m_bonusDungeonSpotTransforms.Length; ++i)
            {
                m_bonusDungeonSpotPositionList.Add(m_bonusDungeonSpotTransforms[i].localPosition);
            }
        }

        public List<Vector3> GetDungeonSpotPositionList()
        {
            // Returns the live internal list rather than a copy, so callers see it emptied when
            // this UI closes.
            return m_dungeonSpotPositionList;
        }

        public List<Vector3> GetBonusDungeonSpotPositionList()
        {
            return m_bonusDungeonSpotPositionList;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_dungeonSpotPositionList.Clear();
            m_bonusDungeonSpotPositionList.Clear();
        }
    }
}
