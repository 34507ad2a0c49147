/*
 * Drives the battle stage board: a wave counter and a dungeon-info panel that names the current
 * dungeon. SetupUI reads the dungeon and its world through BattleInfo and GameData, decides from
 * the world type whether the wave counter may appear, stores the stage total, and writes the name
 * with a setter chosen by world. Setters that turn on m_isUpdateDungeonInfoWaveText let the stage
 * line be replaced by a "(current/max)" count each time the panel opens through OnPlayIntoCamera
 * or OnStartMoveToStage. The battle-state callbacks only toggle the wave counter, hiding it while
 * a stage-start or summon phase is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    // 전투 스테이지 정보창 처리
    public class BattleStageBoardUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField]
        private Text m_waveText;
        [SerializeField]
        private GameObject m_waveInfoRoot;
        [SerializeField]
        private GameObject m_dungeonInfoRoot;
        [SerializeField]
        private Text m_dungeonNameText;
        [SerializeField]
        private Text m_stageText;

        /// <summary>
        /// False for Arena and GuildDungeon worlds; RefreshShowWaveInfo never shows the counter
        /// while it is false.
        /// </summary>
        bool m_isShowWaveInfo = false;

        /// <summary>
        /// Both roots start hidden and appear only through the stage and battle-state calls.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_waveInfoRoot.SetActive(false);
            m_dungeonInfoRoot.SetActive(false);
        }

        // 데이터 설정
        public void SetupUI(int maxStage)
        {
            // Returns without changing anything if the dungeon or its world has no data, so text
            // and flags from an earlier SetupUI remain.
            DungeonID dungeonID = Singleton<BattleInfo>.Instance.DungeonID;
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);

            if (dungeonData == null)
            {
                return;
            }
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
            if (worldData == null)
            {
                return;
            }

            // Cleared before the name setter runs so a value from an earlier dungeon can't carry
            // over; only the default, secret and event setters turn it back on.
            m_isUpdateDungeonInfoWaveText = false;

            // WaveInfo 표시
            if (worldData.WorldType == WorldType.Arena ||
                worldData.WorldType == WorldType.GuildDungeon)
            {
                m_isShowWaveInfo = false;
            }
            else
            {
                m_isShowWaveInfo = true;
            }
            // Also redraws the wave text with the last current stage set (0 if none yet), so a max
            // of 5 first shows "0 / 5".
            SetMaxStage(maxStage);

            // DugeonInfo 표시
            if (dungeonData.WorldID == WorldID.ArenaWorld)
            {
                SetArenaName(worldData, Singleton<BattleInfo>.Instance.GetArenaBattleInfo().ArenaMatchType);
            }
            else
            {
                SetDungeonName(dungeonData, worldData);
            }
        }

        // 타입에 따른 던전명 설정
        void SetDungeonName(DungeonData dungeonData, WorldData worldData)
        {
            // Each branch writes m_dungeonNameText and may write m_stageText; types without a case
            // get the world-plus-dungeon name.
            switch (worldData.WorldType)
            {
                case WorldType.Scenario:
                    {
                        SetScenarioDungeonName(worldData, dungeonData);
                    }
                    break;

                case WorldType.Secret:
                    {
                        SetSecretDungeonName();
                    }
                    break;

                case WorldType.Event:
                    {
                        SetEventBattleName(dungeonData);
                    }
                    break;

                case WorldType.Trial:
                    {
                        SetTrialDungeonName(dungeonData);
                    }
                    break;

                case WorldType.GuildDungeon:
                    {
                        SetGuildDungeonName(dungeonData);
                    }
                    break;

                default:
                    {
                        SetDefaultDungeonName(worldData, dungeonData);
                    }
                    break;
            }
        }
        void SetDefaultDungeonName(WorldData worldData, DungeonData dungeonData)
        {
            // Joins the localized world and dungeon names with a space; the stage line is left for
            // RefreshDungeonInfoWaveText to fill.
            m_dungeonNameText.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(worldData.Name), Singleton<GameData>.Instance.GetString(dungeonData.Name));

            // 값 갱신 (드래곤 스컬 III장 1000m 빼앗긴 성지 1/5)
            m_isUpdateDungeonInfoWaveText = true;
        }

        // 스테이지 던전
        void SetScenarioDungeonName(WorldData worldData, DungeonData dungeonData)
        {
            // Scenario dungeons keep their name and level on the stage line, because the refresh
            // flag stays false here.
            string worldName = Singleton<GameData>.Instance.GetString(worldData.Name);
            string dungeonName = Singleton<GameData>.Instance.GetString(dungeonData.Name);
            string levelName = Singleton<GameData>.Instance.GetDungeonLevelString(dungeonData.Level);

            // 드래곤 스컬 III장 1000m 빼앗긴 성지 (1/5)
            m_dungeonNameText.text = worldName;
            m_stageText.text = string.Format("{0} ({1})", dungeonName, levelName);
        }

        // 비밀 던전
        void SetSecretDungeonName()
        {
            SecretDungeonStateInfo secretDungeonStateInfo =
                Singleton<WorldInfoManager>.Instance.DimensionWorld.GetSecretDungeonStateInfo(Singleton<BattleInfo>.Instance.DungeonOwnerUid,
                                                                                              (SecretDungeonID)Singleton<BattleInfo>.Instance.SecretDungeonId);

            // With no state info, character ID 0 is looked up; if no character data is found, the
            // name becomes empty.
            ChrID chrID = (ChrID)(secretDungeonStateInfo == null ? 0 : (int)secretDungeonStateInfo.SecretDungeonChrID);
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            if (characterData != null)
            {
                m_dungeonNameText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo),
                                                       Singleton<GameData>.Instance.GetString(characterData.Name));
            }
            else
            {
                m_dungeonNameText.text = string.Empty;
            }

            // 값 갱신 (드래곤 스컬 III장 1000m 빼앗긴 성지 1/5)
            m_isUpdateDungeonInfoWaveText = true;
        }

        // 이벤트 배틀
        void SetEventBattleName(DungeonData dungeonData)
        {
            // Returns on missing level data before touching any text, so the name keeps its
            // earlier value.
            DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonData.ID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + dungeonData.ID, true);
                return;
            }

            // (시공의 균열)의 보스가 있는 스테이지 참여
            RespawnData respawnData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
            // A missing boss respawn is logged, and then the last stage's first respawn is tried;
            // the method returns only if both are missing.
            if (respawnData == null)
            {
                DalnoTix.LogError("error not found boss respawn data : " + dungeonData.ID, true);
                // 차선책
                respawnData = Singleton<GameData>.Instance.GetLastStageFirstRespawnData(dungeonLevelData);
                if (respawnData == null)
                {
                    return;
                }
            }

            string nameScenarioSubtitle = string.Empty;
            // 보스 이름으로 타이틀 변경
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(respawnData.ChrId);
            // If the character is missing, the subtitle stays empty and the name begins with a
            // space, e.g. " DungeonName".
            if (characterData != null)
            {
                nameScenarioSubtitle = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo),
                                           Singleton<GameData>.Instance.GetString(characterData.Name));
            }

            // (시공의 균열) 몬스터(이곳에 몬스터 이름이 추가됨) 돌파
            // 드래곤 스컬 III장 1000m 빼앗긴 성지 1/5        
            m_dungeonNameText.text = string.Format("{0} {1}", nameScenarioSubtitle, Singleton<GameData>.Instance.GetString(dungeonData.Name));

            // 값 갱신 (드래곤 스컬 III장 1000m 빼앗긴 성지 1/5)
            m_isUpdateDungeonInfoWaveText = true;
        }

        // 시험의 던전
        void SetTrialDungeonName(DungeonData dungeonData)
        {
            string floorName = string.Empty;
            // Without trial info the floor text stays empty, but the dungeon name and level are
            // still shown.
            TrialWorldInfo trialWorldInfo = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfo(dungeonData);
            if (trialWorldInfo != null)
            {
                // "시험의 전장 n층"으로 표시
                floorName = string.Format(Singleton<GameData>.Instance.GetString(StringID.NameTrialWorld), trialWorldInfo.Floor);
            }
            // 시공의 균열 | 지하 1층 화염의 전장(1/3)
            string dungeonName = Singleton<GameData>.Instance.GetString(dungeonData.Name);
            string levelName = Singleton<GameData>.Instance.GetDungeonLevelString(dungeonData.Level);

            m_dungeonNameText.text = floorName;
            m_stageText.text = string.Format("{0} ({1})", dungeonName, levelName);
        }

        // 길드 던전
        void SetGuildDungeonName(DungeonData dungeonData)
        {
            // 길드 던전 | 미니보스 + XX : YY
            m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonTitle);
            m_stageText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
        }

        // 스테이지 던전 mob 갱신
        void RefreshDungeonInfoWaveText()
        {
            // Overwrites the stage line only for dungeons whose setter asked for it; otherwise the
            // text written in SetupUI stays. Example: stage 2 of 5 gives "(2/5)".
            if (false == m_isUpdateDungeonInfoWaveText)
            {
                return;
            }

            m_stageText.text = string.Format("({0}/{1})", m_curStage, m_maxStage);
        }

        // 아레나 NameText 설정
        void SetArenaName(WorldData worldData, ArenaMatchType matchType)
        {
            // Any other match type leaves this empty, so the stage line is blank rather than "()".
            string matchTypeText = string.Empty;
            switch (matchType)
            {
                case ArenaMatchType.ArenaMatchType_Normal:
                    matchTypeText = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapBattle);
                    break;

                case ArenaMatchType.ArenaMatchType_Cord:
                    matchTypeText = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapChallenger);
                    break;

                case ArenaMatchType.ArenaMatchType_Friend:
                    matchTypeText = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapFriendBattle);
                    break;

                case ArenaMatchType.ArenaMatchType_Revenge:
                    matchTypeText = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaButtonRevenge);
                    break;

                default:
                    break;
            }

            m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(worldData.Name);
            m_stageText.text = !string.IsNullOrEmpty(matchTypeText) ? string.Format("({0})", matchTypeText) : string.Empty;
        }

        void RefreshShowWaveInfo(bool isActive)
        {
            // The counter shows only when the world allows it, the stage is not a resource-change
            // stage and the reported state is not active; a change from SetChangeBattleResource
            // takes effect at the next call.
            m_waveInfoRoot.SetActive(m_isShowWaveInfo &&
                                     !m_isChangeBattleResource &&
                                     !isActive);
        }

        /// <summary>
        /// Set by SetChangeBattleResource; while true, the wave counter stays hidden and
        /// OnStartMoveToStage does not open the dungeon panel.
        /// </summary>
        bool m_isChangeBattleResource;
        public void SetChangeBattleResource(bool isBossStage)
        {
            m_isChangeBattleResource = isBossStage;
        }

        int m_curStage;
        /// <summary>
        /// Each stage setter redraws the counter from both stored values, so the two setters can be
        /// called in either order.
        /// </summary>
        public void SetCurrentStage(int curStage)
        {
            m_curStage = curStage;
            RefreshWaveValue();
        }

        int m_maxStage;
        public void SetMaxStage(int maxStage)
        {
            m_maxStage = maxStage;
            RefreshWaveValue();
        }

        /// <summary>
        /// Example: current 3 and max 5 give "3 / 5".
        /// </summary>
        void RefreshWaveValue()
        {
            // Wave ui
            m_waveText.text = string.Format("{0} / {1}", m_curStage, m_maxStage);
        }

        /// <summary>
        /// Opens the dungeon panel whatever m_isChangeBattleResource holds, refreshing the stage
        /// count first so it is current when shown.
        /// </summary>
        public void OnPlayIntoCamera()
        {
            RefreshDungeonInfoWaveText();
            m_dungeonInfoRoot.SetActive(true);
        }

        bool m_isUpdateDungeonInfoWaveText;
        /// <summary>
        /// Same as OnPlayIntoCamera, but skipped on a resource-change stage.
        /// </summary>
        public void OnStartMoveToStage(float sqrDistance)
        {
            if (false == m_isChangeBattleResource)
            {
                RefreshDungeonInfoWaveText();
                m_dungeonInfoRoot.SetActive(true);
            }
        }

        // 던전 정보창 fade out
        public void OnEventDungeonInfoFadeOut()
        {
            m_dungeonInfoRoot.SetActive(false);
        }

        // 전투 상태에 따른 처리
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            RefreshShowWaveInfo(isActive);
        }

        /// <summary>
        /// The remaining state callbacks have no effect on this board and do nothing.
        /// </summary>
        public void OnHandleStatePlayerTurnReady(bool isActive)
        { }

        public void OnHandleStateAutoBattleMode(bool isAuto)
        { }

        public void OnHandleStateTurnProcess(bool isActive)
        { }

        public void OnHandleStateSummonProcess(bool isActive)
        {
            RefreshShowWaveInfo(isActive);
        }

        public void OnHandleStateEndStage()
        { }

        public void OnHandleBattleResurrection()
        { }
    }
}
