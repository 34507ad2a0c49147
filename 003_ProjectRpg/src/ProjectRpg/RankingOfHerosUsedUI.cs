/*
 * Shows, in a popup, which heroes were used most in each dungeon of a chosen world, fetching the
 * statistics from the server and caching them per world. SetupUI builds the world list from the
 * Devil and DayOfWeek world types and selects a world; selecting a world fills the floor drop-down
 * and, while that world has no cached entry, queues one request covering all its dungeons. The
 * response handler rebuilds the cache entry for the response's world and redraws the ranking if a
 * world and a dungeon are already selected. Choosing a floor redraws the ranking from the cache.
 * Handlers are attached in OnChainActions and detached in OnUnchainActions, and closing empties
 * the cache, so a reopened popup fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 영웅 사용 순위
namespace ProjectRpg
{
    public class RankingOfHerosUsedUI : PopupBaseUI
    {
        // 월드 리스트 UI
        [SerializeField]
        private RankingOfHerosUsedWorldListUI m_worldListUI = null;
        
        // 던전 드롭다운 UI
        [SerializeField]
        private SimpleDropDownUI m_selectDungeonDropDownUI = null;
        
        /// <summary>
        /// Parent under which the ranking rows are instantiated.
        /// </summary>
        [SerializeField]
        protected GameObject m_heroListRoot = null;
        /// <summary>
        /// Used only for the row created while m_rankingOfHerosUsedList is still empty; every later
        /// row uses m_heroListItemPrefab.
        /// </summary>
        [SerializeField]
        protected GameObject m_heroListFirstItemPrefab = null;
        [SerializeField]
        protected GameObject m_heroListItemPrefab = null;
        
        /// <summary>
        /// Shows the BossDesc string of the selected world's WorldData, or is emptied when that
        /// world has no WorldData.
        /// </summary>
        [SerializeField]
        private Text m_dungeonBossDescText = null;
        
        /// <summary>
        /// None means no world is selected. OnSelectWorld ignores a repeat of the current world, so
        /// SetupWorldList resets this to None to force a full refresh.
        /// </summary>
        private WorldID m_selectedWorldID = WorldID.None;
        private DungeonID m_selectedDungeonID = DungeonID.None;
        
        // 선택중인 월드에 해당 하는 던전 리스트
        private readonly List<DungeonID> m_dungeonIdList = new List<DungeonID>();
        /// <summary>
        /// Cache of world, then dungeon, then ranked list. A world key appears only after a
        /// response for it has been handled, and the key alone is what stops OnSelectWorld from
        /// requesting again, even when its lists are empty.
        /// </summary>
        private readonly Dictionary<WorldID, Dictionary<DungeonID, List<HerosUsedInfo>>> m_heroUsedInfoDictionary = new Dictionary<WorldID, Dictionary<DungeonID, List<HerosUsedInfo>>>();

        // 랭크 리스스트
        private readonly List<RankingOfHerosUsedListItemUI> m_rankingOfHerosUsedList = new List<RankingOfHerosUsedListItemUI>();
        
        /// <summary>
        /// Static, so it is shared by every instance. It is true from SetupUI until OnWillBeClosed.
        /// </summary>
        public static bool IsOpen { get; private set; }
        
        /// <summary>
        /// Resets the selection and both caches so a reused instance starts empty; the world list
        /// and ranking are filled only by a later SetupUI call.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_selectedWorldID = WorldID.None;
            m_selectedDungeonID = DungeonID.None;
            
            m_dungeonIdList.Clear();
            m_heroUsedInfoDictionary.Clear();
            
            m_worldListUI.Initialize();
            m_selectDungeonDropDownUI.Initialize(0);
        }

        public void SetupUI(WorldID curWorldID)
        {
            IsOpen = true;
            
            SetupWorldList(curWorldID);
        }

        // 닫기 버튼
        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Every entry in one response is filed under the world of the first entry's dungeon. That
        /// world's dictionary is cleared and refilled in place rather than replaced.
        /// </summary>
        private void OnNetResTopDungeonUseCharacterInfo(Protocol.PkResTopDungeonUseCharacterInfo pkResTopDungeonUseCharacterInfo)
        {
            if (false == NetEventErrorHandler.CheckPacketResult(pkResTopDungeonUseCharacterInfo.Result, typeof(Protocol.PkResTopDungeonUseCharacterInfo).ToString()))
            {
                return;
            }
            
            // An empty response changes nothing, so the world gets no cache entry and a later
            // selection of it requests again.
            if (null == pkResTopDungeonUseCharacterInfo.TopDungeonUseCharacterInfoList 
                || 0 == pkResTopDungeonUseCharacterInfo.TopDungeonUseCharacterInfoList.Count)
            {
                return;
            }

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData((DungeonID)pkResTopDungeonUseCharacterInfo.TopDungeonUseCharacterInfoList[0].DungeonId);
            if (null == dungeonData)
            {
                return;
            }
            
            if (false == m_heroUsedInfoDictionary.TryGetValue(dungeonData.WorldID, out var worldDictionary))
            {
                worldDictionary = new Dictionary<DungeonID, List<HerosUsedInfo>>();
                m_heroUsedInfoDictionary.Add(dungeonData.WorldID, worldDictionary);
            }
            else
            {
                worldDictionary.Clear();
            }

            // Each dungeon entry gets its own ranked list. Rank counts only kept heroes: with ids
            // [5, None, 7] and uses [30, 10, 20], hero 5 is rank 1 and hero 7 is rank 2, because
            // the None id is skipped without using up a rank.
            foreach (Protocol.PkTopDungeonUseCharacterInfo topDungeonUseCharacterInfo in pkResTopDungeonUseCharacterInfo.TopDungeonUseCharacterInfoList)
            {
                List<HerosUsedInfo> dungeonHerpUsedInfoList = new List<HerosUsedInfo>();
                int rank = 1;
                if (null != topDungeonUseCharacterInfo && null != topDungeonUseCharacterInfo.CharacterIdList && 0 < topDungeonUseCharacterInfo.CharacterIdList.Count)
                {
                    int characterListCount = topDungeonUseCharacterInfo.CharacterIdList.Count;
                    for (int i = 0; i < characterListCount; i++)
                    {
                        // CharacterIdList and UseNumList are read as parallel lists, so the loop
                        // stops at the shorter one.
                        if (i >= topDungeonUseCharacterInfo.UseNumList.Count)
                        {
                            break; 
                        }

                        ChrID chrID = (ChrID)topDungeonUseCharacterInfo.CharacterIdList[i];
                        int use = topDungeonUseCharacterInfo.UseNumList[i];
                        
                        if (ChrID.ChrNone == chrID)
                        {
                            continue;
                        }
                        
                        // The rate is a share of the dungeon's TotalUseNum. For example, a total
                        // of 200 and a use count of 50 gives 25.
                        dungeonHerpUsedInfoList.Add(new HerosUsedInfo(rank, chrID, topDungeonUseCharacterInfo.TotalUseNum, use));
                        rank += 1;
                    }
                }
                
                // A dungeon with no usable heroes is still stored, with an empty list.
                // Dictionary.Add throws if the same dungeon id appears twice in one response.
                worldDictionary.Add((DungeonID)topDungeonUseCharacterInfo.DungeonId, dungeonHerpUsedInfoList);
            }

            // The drop-down may have selected a floor before this data arrived, when the ranking
            // was drawn empty, so the view is redrawn here once both selections exist.
            if (WorldID.None != m_selectedWorldID && DungeonID.None != m_selectedDungeonID)
            {
                SetupRankingOfHerosUsedList(GetHerosUsedInfoList(m_selectedWorldID, m_selectedDungeonID));
            }
        }

        /// <summary>
        /// A world is accepted only if WorldInfoManager's DimensionWorld has info for it.
        /// Reselecting the current world returns before anything is refreshed or requested.
        /// </summary>
        private void OnSelectWorld(WorldID worldID)
        {
            DimensionWorldInfo dimensionWorld = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDimensionWorldInfo(worldID);
            if (null == dimensionWorld)
            {
                DalnoTix.LogError("failed select world : " + worldID);
                return;
            }

            if (m_selectedWorldID == worldID)
            {
                return;
            }
            
            m_selectedWorldID = worldID;
            
            // The description and drop-down are refreshed before the request, so the floors show
            // at once and the ranking fills in when the response arrives.
            RefreshDungeonBossDesc();
            RefreshSelectDungeonDropDownUI();
            
            // The request lists every dungeon GameData has for the world. Its result comes back
            // through OnNetResTopDungeonUseCharacterInfo, which is attached in OnChainActions.
            if (false == IsExistHerosUsedInfo(worldID))
            {
                List<int> reqDungeonIdList = new List<int>();
                
                List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldID);
                foreach (DungeonData dungeonData in dungeonDataList)
                {
                    reqDungeonIdList.Add((int)dungeonData.ID);
                }

                Singleton<GameRequest>.Instance.EnqueueRequest(() =>
                {
                    return Singleton<GameRequest>.Instance.GetTopDungeonUseCharacterInfo(new Protocol.PkReqTopDungeonUseCharacterInfo()
                    {
                        DungeonId = reqDungeonIdList
                    });
                });
            }
        }

        /// <summary>
        /// The index maps into m_dungeonIdList, which holds only the filled drop-down items. The
        /// blank trailing items, and any negative index, are ignored.
        /// </summary>
        private void OnSelectDungeonDropDownUI(int itemIndex)
        {
            if (0 > itemIndex || m_dungeonIdList.Count <= itemIndex)
            {
                return;
            }

            m_selectedDungeonID = m_dungeonIdList[itemIndex];
            
            // The result is null if this world's data has not arrived yet, and the ranking is then
            // only cleared.
            List<HerosUsedInfo> herosUsedInfoList = GetHerosUsedInfoList(m_selectedWorldID, m_selectedDungeonID);
            SetupRankingOfHerosUsedList(herosUsedInfoList);
        }

        /// <summary>
        /// Opens the shared character info popup for a clicked hero slot, with its close button
        /// hidden. Empty slots report ChrNone and are ignored.
        /// </summary>
        private void OnEventHeroSlotUI(ChrID chrID)
        {
            if (ChrID.ChrNone == chrID)
            {
                return;
            }
            
            CommonCharacterInfoUI commonCharacterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
            commonCharacterInfoUI.Setup(chrID);
            commonCharacterInfoUI.SetCloseBtnActive(false);
        }
        
        protected override void OnEventBackButton()
        {
            DestroyUI();   
        }
        
        /// <summary>
        /// Destroys the ranking rows and empties the caches and world list, so nothing from this
        /// session carries over.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            IsOpen = false;
            
            base.OnWillBeClosed();
            
            ClearRankingOfHerosUsedList();
            
            m_dungeonIdList.Clear();
            m_heroUsedInfoDictionary.Clear();
            
            m_worldListUI.ClearListItems();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            
            m_worldListUI.OnActionSelectWorld += OnSelectWorld;
            m_selectDungeonDropDownUI.OnActionChanged += OnSelectDungeonDropDownUI;
            
            Singleton<GameRequest>.Instance.OnResTopDungeonUseCharacterInfo += OnNetResTopDungeonUseCharacterInfo;
        }

        /// <summary>
        /// Detaching from GameRequest is skipped when the singleton reports that the application is
        /// quitting.
        /// </summary>
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            
            m_worldListUI.OnActionSelectWorld -= OnSelectWorld;
            m_selectDungeonDropDownUI.OnActionChanged -= OnSelectDungeonDropDownUI;
            
            if (false == Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResTopDungeonUseCharacterInfo -= OnNetResTopDungeonUseCharacterInfo;
            }
        }
        
        /// <summary>
        /// Lists the Devil worlds first, then the DayOfWeek worlds. If curWorldID is not among the
        /// listed worlds, the first Devil-type WorldData from GameData is selected instead.
        /// </summary>
        private void SetupWorldList(WorldID curWorldID)
        {
            m_worldListUI.ClearListItems();

            bool isExistCurWorld = false;
            
            AddWorldList(WorldType.Devil, curWorldID,ref isExistCurWorld);
            AddWorldList(WorldType.DayOfWeek, curWorldID, ref isExistCurWorld);
            
            if (false == isExistCurWorld)
            {
                List<WorldData> worldDataList = Singleton<GameData>.Instance.GetWorldDataList(WorldType.Devil);
                curWorldID = worldDataList[0].ID;
            }

            // Clearing the selection first keeps OnSelectWorld's same-world early return from
            // skipping the refresh.
            m_selectedWorldID = WorldID.None;
            m_selectedDungeonID = DungeonID.None;
            OnSelectWorld(curWorldID);
            
            // The list is scrolled only when OnSelectWorld accepted the world and set the
            // selection.
            if (WorldID.None != m_selectedWorldID)
            {
                m_worldListUI.MovePosToItem(m_selectedWorldID);
            }
        }

        /// <summary>
        /// Skips disabled worlds and worlds without dungeon data. The ref flag only ever turns
        /// true, so it carries across both calls from SetupWorldList.
        /// </summary>
        private void AddWorldList(WorldType worldType, WorldID curWorldID, ref bool isExistCurWorld)
        {
            List<WorldData> worldDataList = Singleton<GameData>.Instance.GetWorldDataList(worldType);
            foreach (WorldData worldData in worldDataList)
            {
                if (worldData.IsDisable)
                {
                    continue;
                }

                List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldData.ID);
                if (null == dungeonDataList || 0 == dungeonDataList.Count)
                {
                    // 서버에서 던전 데이터가 불완전 할 경우 값을 불러오지 못하게 하는 용도
                    continue;
                }
                
                m_worldListUI.LoadAndAddWorldListItemUI(worldData.ID);

                if (WorldID.None != curWorldID && curWorldID == worldData.ID)
                {
                    isExistCurWorld = true;
                }
            }
        }

        /// <summary>
        /// The drop-down has a fixed ItemListCount, so it shows the world's last that many
        /// dungeons, labelled by their 1-based position. With 7 dungeons and 5 items, startIndex is
        /// 2 and the items read 3F to 7F. With 3 dungeons and 5 items, they read 1F to 3F followed
        /// by two blank items, and m_dungeonIdList holds 3 ids.
        /// </summary>
        private void RefreshSelectDungeonDropDownUI()
        {
            List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(m_selectedWorldID);

            int dungeonCount = m_selectDungeonDropDownUI.ItemListCount;
            int startIndex = Mathf.Max(0, dungeonDataList.Count - dungeonCount);
            
            m_dungeonIdList.Clear();
            
            for (int i = 0; i < dungeonCount; i++)
            {
                if (startIndex < dungeonDataList.Count)
                {
                    DungeonID dungeonID = dungeonDataList[startIndex].ID;
                    string floorText = string.Format("{0}F", startIndex + 1);
                    
                    Sprite dungeonIcon = GetDungeonBossElementalImage(dungeonID);
                    m_selectDungeonDropDownUI.RefreshItem(i, floorText, dungeonIcon);

                    m_dungeonIdList.Add(dungeonID);
                    startIndex += 1;
                }
                else
                {
                    m_selectDungeonDropDownUI.RefreshItem(i, string.Empty, null);
                }
            }
            
            // Selects the lowest floor shown.
            m_selectDungeonDropDownUI.Select(0);
        }
        
        private void ClearRankingOfHerosUsedList()
        {
            foreach (var item in m_rankingOfHerosUsedList)
            {
                item.DestroyUI();
            }
            
            m_rankingOfHerosUsedList.Clear();
        }

        /// <summary>
        /// Rebuilds the rows from scratch. Each row takes SlotCount consecutive entries, and the
        /// slots left over in the last row are cleared. With 7 entries and SlotCount 3, the rows
        /// hold 3, 3 and 1 heroes, and the last row has two cleared slots.
        /// </summary>
        private void SetupRankingOfHerosUsedList(List<HerosUsedInfo> herosUsedInfoList)
        {
            if (0 < m_rankingOfHerosUsedList.Count)
            {
                ClearRankingOfHerosUsedList();
            }

            if (null == herosUsedInfoList || 0 >= herosUsedInfoList.Count)
            {
                return;
            }
            
            int i = 0;
            while (i < herosUsedInfoList.Count)
            {
                GameObject resPrefab = 0 >= m_rankingOfHerosUsedList.Count ? m_heroListFirstItemPrefab : m_heroListItemPrefab;
                RankingOfHerosUsedListItemUI itemUI = UIManager.Instance.LoadUI<RankingOfHerosUsedListItemUI>(resPrefab, m_heroListRoot);
                // If a row cannot be loaded, building stops and the rows already made stay on
                // screen.
                if (null == itemUI)
                {
                    DalnoTix.LogError("failed setup ranking of heros used list.");
                    break;
                }

                itemUI.SetupUI(OnEventHeroSlotUI);
                m_rankingOfHerosUsedList.Add(itemUI);

                for (int j = 0; j < itemUI.SlotCount; j++)
                {
                    if (i < herosUsedInfoList.Count)
                    {
                        itemUI.SetSlotUI(j, herosUsedInfoList[i]);
                        i += 1;
                        continue;
                    }
                    
                    itemUI.ClearSlotUI(j);
                }
            }
        }

        /// <summary>
        /// The icon is the element of the boss in the dungeon's last stage. Each missing lookup
        /// along the chain logs and returns the icon for ElementalType.None.
        /// </summary>
        private Sprite GetDungeonBossElementalImage(DungeonID dungeonID)
        {
            DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonID);
            if (null == dungeonLevelData)
            {
                DalnoTix.LogError("failed boss elemental image : not found dungeonLevelData : " + dungeonID);
                return GameData.GetElementalIcon(ElementalType.None);
            }

            RespawnData respawnBossData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
            if (null == respawnBossData)
            {
                DalnoTix.LogError("failed boss elemental image : not found boss respawn data : " + dungeonID);
                return GameData.GetElementalIcon(ElementalType.None);
            }

            CharacterData characterBossData = Singleton<GameData>.Instance.GetCharacterData(respawnBossData.ChrId);
            if (null == characterBossData)
            {
                DalnoTix.LogError("failed boss elemental image : not found boss character Data : " + dungeonID);
                return GameData.GetElementalIcon(ElementalType.None);
            }
            
            return GameData.GetElementalIcon(GameData.GetElementType(characterBossData));
        }

        private bool IsExistHerosUsedInfo(WorldID worldID)
        {
            return m_heroUsedInfoDictionary.ContainsKey(worldID);
        }
        
        /// <summary>
        /// Returns null when either the world or the dungeon is not cached.
        /// SetupRankingOfHerosUsedList treats null as an empty ranking.
        /// </summary>
        private List<HerosUsedInfo> GetHerosUsedInfoList(WorldID worldID, DungeonID dungeonID)
        {
            if (m_heroUsedInfoDictionary.TryGetValue(worldID, out var worldDictionary))
            {
                if (worldDictionary.TryGetValue(dungeonID, out var herosUsedInfoList))
                {
                    return herosUsedInfoList;
                }
            }

            return null;
        }
        
        private void RefreshDungeonBossDesc()
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(m_selectedWorldID);
            if (null != worldData)
            {
                m_dungeonBossDescText.text = Singleton<GameData>.Instance.GetString(worldData.BossDesc);
            }
            else
            {
                m_dungeonBossDescText.text = String.Empty;
            }
        }

        /// <summary>
        /// One ranked hero in a dungeon. Data is whatever GameData returns for the id. UsedRate is
        /// a percentage, and it is 0 when the total is zero or negative.
        /// </summary>
        public class HerosUsedInfo
        {
            public int Ranking;
            public CharacterData Data;
            public float UsedRate;

            public HerosUsedInfo(int ranking, ChrID chrID, int totalUse, int use)
            {
                Ranking = ranking;
                Data = Singleton<GameData>.Instance.GetCharacterData(chrID);
                UsedRate = totalUse > 0 ? ((float)use / (float) totalUse) * 100 : 0;
            }
        }
    }
}
