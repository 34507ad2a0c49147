/*
 * Spawns the heroes in the ArenaDefence deck as village models and picks patrol points for them.
 * Awake turns each area root in DefenceHeroAreaTransforms into a list of its child positions, and
 * the two position methods draw random points from those lists. SetupVillageHeros destroys any
 * current heroes, stores the character manager and starts one async load per deck character. Each
 * loaded hero gets a VillageHeroComponent initialized with this manager and joins the hero list
 * only when its own load completes, so the list can be partly filled for a while.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class VillagePatrolManager : MonoBehaviour
    {
        /// <summary>
        /// Each entry is an area root whose direct children are that area's positions; the array
        /// order decides which areas are neighbours.
        /// </summary>
        [SerializeField]
        public Transform[] DefenceHeroAreaTransforms;        

        IGameCharacterManager m_characterManager;
        
        /// <summary>
        /// One list per area, in the same order as DefenceHeroAreaTransforms, rebuilt in Awake.
        /// </summary>
        readonly List<List<Transform>> m_defenceHeroAreaList = new List<List<Transform>>();        

        /// <summary>
        /// Heroes whose load has completed, in completion order.
        /// </summary>
        readonly List<BattleObjectComponent> m_heroComponentList = new List<BattleObjectComponent>();

        /// <summary>
        /// For each hero, tears down and removes its VillageHeroComponent first, then destroys the
        /// model with returnToPool false. Village heroes are therefore never pooled, and that path
        /// also clears deferred sfx preloads unless the application is quitting.
        /// </summary>
        public void DestroyHeros()
        {
            if(m_heroComponentList.Count == 0)
            {
                return;
            }

            foreach(var component in m_heroComponentList)
            {
                var heroComp = component.GetComponent<VillageHeroComponent>();
                if(heroComp != null)
                {
                    heroComp.DestroyHero();
                    Destroy(heroComp);
                }

                ModelFactory.DestroyBattleObject(component, false);
            }

            m_heroComponentList.Clear();
        }

        public void SetupVillageHeros(IGameCharacterManager characterManager)
        {
            // Old heroes are cleared before the manager is replaced.
            DestroyHeros();

            m_characterManager = characterManager;
            LoadVillageHeros();
        }
        
        /// <summary>
        /// Picks a uniformly random area, then a random position in it, and reports the area index.
        /// An empty area gives null with index -1.
        /// </summary>
        public Transform GetFirstDefencePosition(out int firstAreaIndex)
        {
            firstAreaIndex = -1;

            int randomAreaIndex = UnityEngine.Random.Range(0, m_defenceHeroAreaList.Count);
            var heroAreaList = m_defenceHeroAreaList[randomAreaIndex];

            if(heroAreaList.Count == 0)
            {
                return null;
            }
            
            firstAreaIndex = randomAreaIndex;
            int randomTransformIndex = UnityEngine.Random.Range(0, heroAreaList.Count);
            return heroAreaList[randomTransformIndex];
        }

        /// <summary>
        /// Chooses uniformly among every position in the current area and its immediate neighbours,
        /// so larger areas are drawn more often. Example: with 2 previous, 3 current and 4 next
        /// positions, a roll of 6 in 0..8 passes the 2 and the 3 and leaves 1. That returns the
        /// next area's second position with nextAreaIndex = cur + 1. A negative index or an empty
        /// area list returns null and keeps the index.
        /// </summary>
        public Transform GetNextDefencePosition(int curAreaIndex, out int nextAreaIndex)
        {
            if(curAreaIndex < 0 || m_defenceHeroAreaList.Count == 0)
            {
                nextAreaIndex = curAreaIndex;    
                return null;
            }

            var curHeroAreaTransform = m_defenceHeroAreaList[curAreaIndex];            
            int totalPositionCount = curHeroAreaTransform.Count;

            List<Transform> prevAreaTransformList = null;
            List<Transform> nextAreaTransformList = null;

            if(curAreaIndex > 0)
            {
                prevAreaTransformList = m_defenceHeroAreaList[curAreaIndex - 1];
                totalPositionCount += prevAreaTransformList.Count;
            }

            if(curAreaIndex < m_defenceHeroAreaList.Count - 1)
            {
                nextAreaTransformList = m_defenceHeroAreaList[curAreaIndex + 1];
                totalPositionCount += nextAreaTransformList.Count;                
            }

            // 모두 같을 확률.
            int totalProbCummulationValue = UnityEngine.Random.Range(0, totalPositionCount);
            if(prevAreaTransformList != null)
            {
                if(totalProbCummulationValue < prevAreaTransformList.Count)
                {
                    nextAreaIndex = curAreaIndex - 1;
                    return prevAreaTransformList[totalProbCummulationValue];
                }

                totalProbCummulationValue -= prevAreaTransformList.Count;
            }

            if(totalProbCummulationValue < curHeroAreaTransform.Count)
            {
                nextAreaIndex = curAreaIndex;
                return curHeroAreaTransform[totalProbCummulationValue];
            }

            totalProbCummulationValue -= curHeroAreaTransform.Count;
            if(nextAreaTransformList != null)
            {   
                nextAreaIndex = curAreaIndex + 1;                
                return nextAreaTransformList[totalProbCummulationValue];
            }

            // Reached only when no position was counted and there is no next area.
            nextAreaIndex = curAreaIndex;
            return null;
        }

        public void RefreshHeroSfx()
        {
            foreach(var hero in m_heroComponentList)
            {
                hero.RefreshSfxInVillage();
            }
        }

        /// <summary>
        /// Starts one async load per deck uid that resolves to character info, parented to this
        /// object; uids with no info are skipped. Returns before any hero has loaded.
        /// </summary>
        void LoadVillageHeros()
        {
            var heroListDeck = m_characterManager.GetDeckInfo(DeckType.ArenaDefence);
            if(!heroListDeck.IsEmpty())
            {
                foreach (var charUid in heroListDeck.GetEnumerator())
                {
                    var charInfo = m_characterManager.GetCharacterInfo(charUid);
                    if(charInfo != null)
                    {
                        ModelFactory.LoadBattleObjectForVillageModelAsync(charInfo.CharacterData, transform, OnCompleteLoadBattleObject);
                    }      
                }                
            }                       
        }

        /// <summary>
        /// A failed load passes null here, and that result is skipped.
        /// </summary>
        void OnCompleteLoadBattleObject(BattleObjectComponent battleObject)
        {
            if(battleObject == null)
            {
                return;
            }

            // Reuses a VillageHeroComponent already on the object, otherwise adds one.
            var villageHeroComponent = battleObject.GetComponent<VillageHeroComponent>();
            if(villageHeroComponent == null)
            {
                villageHeroComponent = battleObject.gameObject.AddComponent<VillageHeroComponent>();
            }

            villageHeroComponent.Initialize(this);
            
            m_heroComponentList.Add(battleObject);
        }

        /// <summary>
        /// Rebuilds the area lists; a foreach over a Transform walks only its direct children, in
        /// sibling order.
        /// </summary>
        void Awake()
        {
            m_defenceHeroAreaList.Clear();
            foreach (var tmArea in DefenceHeroAreaTransforms)
            {
                var transformList = new List<Transform>();
                foreach (Transform tmPosition in tmArea)
                {
                    transformList.Add(tmPosition);
                }

                m_defenceHeroAreaList.Add(transformList);
            }
        }

        void OnDestroy()
        {
            DestroyHeros();
        }
    }
}
