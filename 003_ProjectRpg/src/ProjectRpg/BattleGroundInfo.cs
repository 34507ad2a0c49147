/*
 * Collects battle placement points from the scene hierarchy and answers index lookups on them.
 * Initialize gathers player slots from MoverObject's children whose names begin with
 * PlayerPosObjectPrefix. It also gathers enemy slots per stage from every child of each
 * StageEnemyPosParentObjects entry, and moves each collected point down to y = 0. It must run
 * before the player and enemy lookups, which read only what it built; the enemy array stays null
 * until then. Stage mover and ready positions are read straight from their scene objects, and
 * UpdateStagePostionForTool spaces those along x.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class BattleGroundInfo : MonoBehaviour
    {
        /// <summary>
        /// Only MoverObject children whose names start with this text become player slots; the
        /// others are skipped.
        /// </summary>
        public const string PlayerPosObjectPrefix = "Player";

        [SerializeField]
        public GameObject MoverObject;

        [SerializeField]
        public GameObject StageReadyPosObject;
        [SerializeField]
        public GameObject[] StagePosObjects;

        [SerializeField]
        public GameObject[] StageEnemyPosParentObjects;

        /// <summary>
        /// Keys run 0..n-1 in child order among matching children, not by child index. Example:
        /// children "Player1", "Shadow", "Player2" give key 0 for the first child and key 1 for the
        /// third.
        /// </summary>
        readonly Dictionary<int, GameObject> m_playerPosObjDictionary = new Dictionary<int, GameObject>();

        /// <summary>
        /// Indexed [stage][slot], with one row per StageEnemyPosParentObjects entry; each row is as
        /// long as that parent's child count at Initialize.
        /// </summary>
        GameObject[][] m_enemyStagePostionObjects;

        public Vector3 ReadyMoverPosition { get { return StageReadyPosObject.transform.position; } }

        public void Initialize()
        {
            // Clearing lets Initialize run again; otherwise the second run's Add would throw on
            // the duplicate key 0.
            m_playerPosObjDictionary.Clear();

            int posIndex = 0;
            for (int childIndex = 0; childIndex < MoverObject.transform.childCount; ++childIndex)
            {
                Transform childTransform = MoverObject.transform.GetChild(childIndex);
                if (childTransform.name.StartsWith(PlayerPosObjectPrefix) == false)
                    continue;

                m_playerPosObjDictionary.Add(posIndex, childTransform.gameObject);

                // Moves the scene object itself to y = 0 and keeps its x and z.
                childTransform.position = childTransform.position.GroundPosition();
                ++posIndex;
            }
			
			// Unlike player slots, every child of an enemy parent is taken, with no name filter.
			m_enemyStagePostionObjects = new GameObject[StageEnemyPosParentObjects.Length][];
            for (int parentIndex = 0; parentIndex < StageEnemyPosParentObjects.Length; ++parentIndex)
            {
                GameObject stagePosParentObject = StageEnemyPosParentObjects[parentIndex];

                m_enemyStagePostionObjects[parentIndex] = new GameObject
                    [stagePosParentObject.transform.childCount];

                for (int childIndex = 0; childIndex < stagePosParentObject.transform.childCount; ++childIndex)
                {
                    m_enemyStagePostionObjects[parentIndex][childIndex] = 
                        stagePosParentObject.transform.GetChild(childIndex).gameObject;
                    m_enemyStagePostionObjects[parentIndex][childIndex].transform.position =
                        m_enemyStagePostionObjects[parentIndex][childIndex].transform.position.GroundPosition();
                }
            }
        }

        public Vector3 GetStageMoverPosition(int stageIndex)
        {
            // An out-of-range index is logged and yields Vector3.zero instead of throwing, so the
            // caller gets the world origin.
            if (stageIndex < 0 || stageIndex >= StagePosObjects.Length)
            {
                DalnoTix.LogError("invalid stageIndex(" + stageIndex + ")", true);
                return Vector3.zero;
            }

            return StagePosObjects[stageIndex].transform.position;
        }

        public int GetPlayerPositionObjectCount()
        {
            return m_playerPosObjDictionary.Count;
        }

        public int GetEnemyPositionObjectCount(int stageIndex)
        {
            // An invalid stage gives 0, so a caller looping up to this count does nothing.
            if (stageIndex < 0 || stageIndex >= m_enemyStagePostionObjects.Length)
            {
                return 0;
            }
            return m_enemyStagePostionObjects[stageIndex].Length;
        }

        public Transform GetPlayerPositionTransform(int posIdx)
        {
            GameObject stageObject;
            // An unknown slot index gives null rather than throwing.
            if (m_playerPosObjDictionary.TryGetValue(posIdx, out stageObject))
            {
                return stageObject.transform;
            }

            return null;
        }

        public Transform GetEnemyPositionTransform(int stageIndex, int posIdx)
        {
            if (stageIndex < 0 || stageIndex >= m_enemyStagePostionObjects.Length)
            {
                return null;
            }

            GameObject[] stageObjects = m_enemyStagePostionObjects[stageIndex];

            if (posIdx < 0 || posIdx >= stageObjects.Length)
            {
                return null;
            }

            return stageObjects[posIdx].transform;
        }

        /// <summary>
        /// Example: readyStagePosX 0, stageInterval 10 and three stage objects put the ready object
        /// at x 0 and the stages at x 10, 20 and 30; y and z are kept.
        /// </summary>
        public void UpdateStagePostionForTool(float readyStagePosX, float stageInterval)
        {
            float nextPosX = readyStagePosX;
            Vector3 pos = StageReadyPosObject.transform.position;
            pos.x = nextPosX;
            StageReadyPosObject.transform.position = pos;
            foreach (GameObject stagePosObject in StagePosObjects)
            {
                nextPosX += stageInterval;
                Vector3 stagePos = stagePosObject.transform.position;
                stagePos.x = nextPosX;
                stagePosObject.transform.position = stagePos;
            }
        }

		/// <summary>
		/// Fills a new array with each child's position flattened to y = 0; unlike Initialize, it
		/// leaves the transforms where they are.
		/// </summary>
		void SetStatePosition(Transform posRootTm, out Vector3[] stagePositions)
		{
			stagePositions = new Vector3[posRootTm.childCount];
			for(  int i=0; i<posRootTm.childCount; ++i )
			{
				 stagePositions[i] = posRootTm.GetChild(i).position.GroundPosition();
			}
		}
    }

    public static class BattleGroundUtil
    {
        /// <summary>
        /// Keeps x and z and zeroes y on a copy, because Vector3 is a struct passed by value.
        /// </summary>
        public static Vector3 GroundPosition(this Vector3 origin)
        {
            Vector3 pos = origin;
            pos.y = 0f;
            return pos;
        }
    }
}
