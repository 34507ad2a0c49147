/*
 * Queues village-scene jobs requested while another scene is loaded, so they can be taken out
 * later in the order they were requested. Each job holds a type and up to two integer parameters.
 * A request is logged and dropped when it is null, has type None, or arrives while the village
 * scene is already loaded. Taking a job from an empty queue returns null.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    ///<summary>
    ///1. 씬이 불려지기 전에 실행되어야 할 순서가 보장되는 작업들을 처리한다.
    ///</summary>
    public class ReserveSceneJob : Singleton<ReserveSceneJob>
    {
        /// <summary>
        /// None means "no job": EnqueueVillageSceneJob refuses it.
        /// </summary>
        public enum VillageSceneJob
        {
            None = 0,
            RefreshInfo,
            OpenWorldMap,
            OpenArena,
            OpenQuest,
            OpenSummonHero,
            OpenFriend,
            WishSpring,
            GoldenCart,
            Academy,
            TownHall
        }

        /// <summary>
        /// The meaning of IntParam1 and IntParam2 depends on JobType: OpenWorldMap stores the world
        /// and dungeon ids, and OpenArena stores the match type in IntParam1. Every other type
        /// leaves both at 0.
        /// </summary>
        public class VillageSceneJobInfo
        {
            public VillageSceneJob JobType { get; private set; }
            public int IntParam1 { get; private set; }
            public int IntParam2 { get; private set; }

            public VillageSceneJobInfo(VillageSceneJob jobType)
            {
                JobType = jobType;
            }

            public VillageSceneJobInfo(WorldID worldID, DungeonID dungeonID)
            {
                JobType = VillageSceneJob.OpenWorldMap;
                IntParam1 = (int)worldID;
                IntParam2 = (int)dungeonID;
            }

            public VillageSceneJobInfo(ArenaMatchType matchType)
            {
                JobType = VillageSceneJob.OpenArena;
                IntParam1 = (int)matchType;
            }
        }

        private readonly Queue<VillageSceneJobInfo> m_villageSceneJobInfoQueue = new Queue<VillageSceneJobInfo>();

        public void ClearAllJobs()
        {
            m_villageSceneJobInfoQueue.Clear();
        }

        public void EnqueueVillageSceneJob(VillageSceneJobInfo jobInfo)
        {
            if (jobInfo == null || jobInfo.JobType == VillageSceneJob.None)
            {
                DalnoTix.LogError("failed enqueue village scene job : jobInfo is null or none.");
                return;
            }

            // The loaded scene's name is compared with the enum member's name, so the scene asset
            // must be named exactly after SceneName.VillageScene.
            if (Application.loadedLevelName == SceneName.VillageScene.ToString())
            {
                DalnoTix.LogError("cannot enqueue village scene job[" + jobInfo.JobType + "] : already loaded village scene : ");
                return;
            }

            m_villageSceneJobInfoQueue.Enqueue(jobInfo);
        }

        public VillageSceneJobInfo DequeueVillageSceneJob()
        {
            // Returns null instead of throwing when the queue is empty, so callers can dequeue
            // until null. Jobs come out first in, first out.
            return m_villageSceneJobInfoQueue.Count <= 0 ? null : m_villageSceneJobInfoQueue.Dequeue();
        }
    }
}
