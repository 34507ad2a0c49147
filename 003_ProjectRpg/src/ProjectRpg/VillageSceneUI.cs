using ProjectRpg.CharacterBoxUI;
using Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class VillageSceneUI : GameSceneUI
    {
        private VillageScene m_villageScene;
        private VillageRubyFountainUI m_rubyFountainUI;
        private VillageTownHallTaxUI m_townHallTaxUI;
        private readonly WeakReference<VillageUI> m_weakVillageUI = new WeakReference<VillageUI>(null);
        private readonly WeakReference<ChallengeMissionUI> m_weakChallengeMissionUI = new WeakReference<ChallengeMissionUI>(null);
        private readonly WeakReference<CommunityUI> m_weakCommunityUI = new WeakReference<CommunityUI>(null);
        private readonly WeakReference<SummonHeroUI> m_weakSummonHero = new WeakReference<SummonHeroUI>(null);
        private readonly WeakReference<MailBoxUI> m_weakMailBoxUI = new WeakReference<MailBoxUI>(null);
        private readonly WeakReference<RubyFountainUI> m_weakRubyFountainUI = new WeakReference<RubyFountainUI>(null);
        private readonly WeakReference<HeroAltarUI> m_weakHeroAltarUI = new WeakReference<HeroAltarUI>(null);
        private readonly WeakReference<RefineryUI> m_weakRefineryUI = new WeakReference<RefineryUI>(null);
        private readonly WeakReference<TownHallUI> m_weakTownHallUI = new WeakReference<TownHallUI>(null);
        private readonly WeakReference<AcademyUI> m_weakAcademyUI = new WeakReference<AcademyUI>(null);
        private readonly WeakReference<GoldenCartUI> m_waekGoldenCartUI = new WeakReference<GoldenCartUI>(null);
        private readonly WeakReference<SummonedCreatureTempleUI> m_weakSummonedCreatureTempleUI = new WeakReference<SummonedCreatureTempleUI>(null);
        private readonly WeakReference<TrainingCenterUI> m_weakTrainingCenterUI = new WeakReference<TrainingCenterUI>(null);
        private readonly WeakReference<WishSpringUI> m_weakWishSpringUI = new WeakReference<WishSpringUI>(null);
        private readonly WeakReference<CreatePlayerUI> m_weakCreatePlayerUI = new WeakReference<CreatePlayerUI>(null);
        private readonly WeakReference<CharacterStorageUI> m_weakCharacterStorageUI = new WeakReference<CharacterStorageUI>(null);
        private readonly Dictionary<BuildingID, VillageBuildingLockUI> m_villageBuildingLockUiDictionary = new Dictionary<BuildingID, VillageBuildingLockUI>();
        private List<VillageBuildingComingSoonUI> m_buildingComingSoonUiList = new List<VillageBuildingComingSoonUI>();

        private event Action<bool> OnActionChangeVillageMode;

        public IEnumerator SetupScene(VillageScene villageScene)
        {
            ErrorReportManager.Instance().WatchIsNull(ExtraLogType.GameClient, 0, "villageScene", villageScene);
            ErrorReportManager.Instance().WatchIsNull(ExtraLogType.GameClient, 1, "m_uiManager", m_uiManager);
            ErrorReportManager.Instance().WatchVariable(ExtraLogType.GameClient, 2, "IsApplicationIsQuitting", Singleton<VillageInfoManager>.IsApplicationIsQuitting ? 1 : 0);

            m_villageScene = villageScene;
            m_uiManager.SetUISetupAction(typeof(VillageUI), OnSetupVillageUI);
            m_uiManager.SetUISetupAction(typeof(GameOptionUI), OnSetupGameOptionUI);
            m_uiManager.SetUISetupAction(typeof(ArenaDefenceUI), OnSetupArenaDefenceUI);
            m_uiManager.SetUISetupAction(typeof(CharacterBoxUI.CharacterBoxUI), OnSetupCharacterBoxUI);

            Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding += OnEventRefreshBuilding;
            Singleton<ScenarioManager>.Instance.SetVillageSceneUI(this);

            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 0);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 1);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 2);

            UIManager.BackButtonEvent += OnEventBackButton;

            return OpenScene();
        }

        public override void CloseScene()
        {
            base.CloseScene();

            UIManager.BackButtonEvent -= OnEventBackButton;

            OnActionChangeVillageMode = null;
            if (Singleton<ScenarioManager>.IsApplicationIsQuitting == false)
            {
                Singleton<ScenarioManager>.Instance.SetVillageSceneUI();
            }
            if (Singleton<VillageInfoManager>.IsApplicationIsQuitting == false)
            {
                Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding -= OnEventRefreshBuilding;
            }
            m_villageBuildingLockUiDictionary.Clear();
        }

        public void NotifyCompletedSceneOpen()
        {
            if (m_weakVillageUI.Target != null)
            {
                m_weakVillageUI.Target.NotifyCompletedSceneOpen();
            }
        }

        public override void NotifyWillBeClosedManagedUI(ManagedUI ui)
        {
            base.NotifyWillBeClosedManagedUI(ui);
            m_villageScene.NotifyWillBeClosedManagedUI(ui);
        }

        public void SetupVillageObjectUIs(List<VillageObjectComponent> villageObjectList, bool isVisitMode, bool needSignBoard = false)
        {
            DestroyVillageObjectUIs();

            foreach (var villageObject in villageObjectList)
            {
                // 건물 팻말 설정
                if (needSignBoard)
                {
                    VillageSignboardUI signboardUi = m_uiManager.LoadUIOnHudLayer<VillageSignboardUI>();
                    if (signboardUi != null)
                    {
                        signboardUi.SetupUI(villageObject);
                    }
                }

                // 건물 별 특화 UI처리
                // 낙원의 제단
                if (villageObject.BuildingID == BuildingID.VillageHeroAltar)
                {
                    continue;
                }
                // 축복의 샘물
                if (isVisitMode == false && villageObject.BuildingID == BuildingID.VillageRubySpring)
                {
                    VillageRubyFountainUI rubyUi = m_uiManager.LoadUIOnHudLayer<VillageRubyFountainUI>();
                    if(rubyUi != null)
                    {
                        rubyUi.SetupUI(villageObject);
                        m_rubyFountainUI = rubyUi;
                        OnActionChangeVillageMode += rubyUi.OnEventChangeVillageMode;
                    }
                }
                // 이리안 마을회관
                else if (isVisitMode == false && villageObject.BuildingID == BuildingID.VillageTownHall)
                {
                    VillageTownHallTaxUI townHallUi = m_uiManager.LoadUIOnHudLayer<VillageTownHallTaxUI>();
                    if (townHallUi != null)
                    {
                        townHallUi.SetupUI(villageObject);
                        m_townHallTaxUI = townHallUi;
                        OnActionChangeVillageMode += townHallUi.OnEventChangeVillageMode;
                    }
                }

                // Visit상태에서는 오픈조건이 없다.
                if (isVisitMode == false && Singleton<VillageInfoManager>.Instance.IsBuildingOpen(villageObject.BuildingID) == false)
                {
                    // 건물 오픈조건 UI
                    LoadVillageBuildingLockUI(villageObject);
                }
            }
        }

        public void ChangeVillageUiMode(bool isVisitMode, List<VillageObjectComponent> villageObjectList)
        {
            m_uiManager.DestroyUIInLayer(UILayer.RuntimeLayer);
            m_uiManager.DestroyUIInLayer(UILayer.ChattingLayer);

            m_weakVillageUI.Target.ChangeMode(isVisitMode);

            SetupVillageObjectUIs(villageObjectList, isVisitMode);

            if (OnActionChangeVillageMode != null)
            {
                OnActionChangeVillageMode(isVisitMode);
            }
        }

        public void OpenChallengeMissionUI()
        {
            if (m_weakChallengeMissionUI.Target != null)
            {
                return;
            }

            m_weakChallengeMissionUI.Target = m_uiManager.LoadUI<ChallengeMissionUI>();
            m_weakChallengeMissionUI.Target.OnActionShortCut += OnEventMissionShortCut;

            m_weakChallengeMissionUI.Target.OnActionCloseUI += () =>
            {
                m_weakChallengeMissionUI.Target = null;
            };
        }

        public void OpenFriendUI()
        {
            if (m_weakCommunityUI.Target != null)
            {
                return;
            }

            m_weakCommunityUI.Target = m_uiManager.LoadUI<CommunityUI>();
            m_weakCommunityUI.Target.OnActionCloseUI += () =>
            {
                m_weakCommunityUI.Target = null;
            };
        }

        public void OpenGuildUI()
        {
            if (GuildUI.Instance != null)
            {
                return;
            }

            var ui = m_uiManager.LoadUI<GuildUI>();
            ui.SetupUI(OnEventMissionShortCut, OpenGuildDungeonUI);
        }

        public void OpenShopUI()
        {
            m_uiManager.OpenShopUI(ShopType.ChargeShop);
        }

        public void OpenPanelEventPopupUI()
        {
            if (null != PanelEventPopupUI.Instance)
            {
                return;
            }

            var ui = m_uiManager.LoadUI<PanelEventPopupUI>();
            if (null != ui)
            {
                ui.SetupUI(OnEventMissionShortCut);
            }
        }

        public void OpenMailUI()
        {
            if (m_weakMailBoxUI.Target != null)
            {
                return;
            }

            m_weakMailBoxUI.Target = m_uiManager.LoadUI<MailBoxUI>();
            m_weakMailBoxUI.Target.OnActionCloseUI += () =>
            {
                m_weakMailBoxUI.Target = null;
            };
        }

        public SummonHeroUI OpenSummonHeroUI()
        {
            if (m_weakSummonHero.Target != null)
            {
                return m_weakSummonHero.Target;
            }

            m_weakSummonHero.Target = m_uiManager.LoadUI<SummonHeroUI>();

            m_weakSummonHero.Target.OnActionSetActiveGachaEvent += SetActiveGachaEvent;
            m_weakSummonHero.Target.OnActionGachaRectDragEvent += OnGachaRectDragEvent;
            m_weakSummonHero.Target.OnActionFinishGachaEvent += OnFinishGachaEvent;
            m_weakSummonHero.Target.OnActionSkipGachaEvent += OnSkipGachaEvent;
            m_weakSummonHero.Target.OnActionLoadModel += OnLoadVillageGachaModel;

            m_weakSummonHero.Target.OnActionCloseUI += () =>
            {
                m_weakSummonHero.Target = null;
            };
            return m_weakSummonHero.Target;
        }

        public void OpenArenaUI(ArenaMatchType matchType = ArenaMatchType.ArenaMatchType_None)
        {
            if (false == IsOpenBuilding(BuildingID.VillageArena))
            {
                return;
            }

            m_uiManager.OpenArenaUI(matchType, OnSelectArenaBattle);
        }

        public void OpenRubyFountainUI()
        {
            if (m_weakRubyFountainUI.Target != null)
            {
                return;
            }

            m_weakRubyFountainUI.Target = m_uiManager.LoadUI<RubyFountainUI>();
            m_weakRubyFountainUI.Target.OnActionCloseUI += () =>
            {
                m_weakRubyFountainUI.Target = null;
            };
        }

        public void OpenHeroAltarUI()
        {
            if (m_weakHeroAltarUI.Target != null)
            {
                return;
            }

            m_weakHeroAltarUI.Target = m_uiManager.LoadUI<HeroAltarUI>();
            m_weakHeroAltarUI.Target.OnActionCloseUI += () =>
            {
                m_weakHeroAltarUI.Target = null;
            };
        }

        public void OpenRefineryUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageRefinery))
            {
                return;
            }

            if (m_weakRefineryUI.Target != null)
            {
                return;
            }

            m_weakRefineryUI.Target = m_uiManager.LoadUI<RefineryUI>();
            m_weakRefineryUI.Target.OnActionCloseUI += () =>
            {
                m_weakRefineryUI.Target = null;
            };
        }

        public void OpenTownHallUI()
        {
            if (m_weakTownHallUI.Target != null)
            {
                return;
            }

            m_weakTownHallUI.Target = m_uiManager.LoadUI<TownHallUI>();
            m_weakTownHallUI.Target.OnActionCloseUI += () =>
            {
                m_weakTownHallUI.Target = null;
            };
        }

        public void OpenAcademyUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageAcademy))
            {
                return;
            }

            if (m_weakAcademyUI.Target != null)
            {
                return;
            }

            m_weakAcademyUI.Target = m_uiManager.LoadUI<AcademyUI>();
            m_weakAcademyUI.Target.OnActionCloseUI += () =>
            {
                m_weakAcademyUI.Target = null;
            };
        }

        public void OpenGoldenCartUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageGoldenCart))
            {
                return;
            }

            if (m_waekGoldenCartUI.Target != null)
            {
                return;
            }

            m_waekGoldenCartUI.Target = m_uiManager.LoadUI<GoldenCartUI>();
            m_waekGoldenCartUI.Target.OnActionCloseUI += () =>
            {
                m_waekGoldenCartUI.Target = null;
            };
        }

        public void OpenSummonedCreaturedTempleUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillagePetTemple))
            {
                return;
            }

            if (m_weakSummonedCreatureTempleUI.Target != null)
            {
                return;
            }

            m_weakSummonedCreatureTempleUI.Target = m_uiManager.LoadUI<SummonedCreatureTempleUI>();
            m_weakSummonedCreatureTempleUI.Target.OnActionCloseUI += () =>
            {
                m_weakSummonedCreatureTempleUI.Target = null;
            };
        }

        public void OpenTrainingCenterUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageTrainingSchool))
            {
                return;
            }

            if (m_weakTrainingCenterUI.Target != null)
            {
                return;
            }

            m_weakTrainingCenterUI.Target = m_uiManager.LoadUI<TrainingCenterUI>();
            m_weakTrainingCenterUI.Target.OnActionCloseUI += () =>
            {
                m_weakTrainingCenterUI.Target = null;

                m_villageScene.RefreshBuildingAlarmMarkUI(BuildingID.VillageWishSpring);
            };
        }

        public void OpenWishSpringUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageWishSpring))
            {
                return;
            }

            if (m_weakWishSpringUI.Target != null)
            {
                return;
            }

            m_weakWishSpringUI.Target = m_uiManager.LoadUI<WishSpringUI>();
            m_weakWishSpringUI.Target.OnActionCloseUI += () =>
            {
                m_weakWishSpringUI.Target = null;

                m_villageScene.RefreshBuildingAlarmMarkUI(BuildingID.VillageWishSpring);
            };
        }

        public void OpenCharacterStorageUI()
        {
            if (false == IsOpenBuilding(BuildingID.VillageCharacterStorage))
            {
                return;
            }

            if (m_weakCharacterStorageUI.Target != null)
            {
                return;
            }

            m_weakCharacterStorageUI.Target = m_uiManager.LoadUI<CharacterStorageUI>();
            m_weakCharacterStorageUI.Target.OnActionCloseUI += () =>
            {
                m_weakCharacterStorageUI.Target = null;
            };
        }

        public void OpenNickNameChangeUI()
        {
            if (m_weakCreatePlayerUI.Target != null)
            {
                return;
            }

            m_weakCreatePlayerUI.Target = m_uiManager.LoadUI<CreatePlayerUI>();
            m_weakCreatePlayerUI.Target.UnHideCloseBtn();
            m_weakCreatePlayerUI.Target.OnActionClickEnterButton += OnEventClickCreatePlayerUiEnterButton;

            Singleton<PlayerInfo>.Instance.OnActionNickNameChangeResult += ResultChangeNickName;

            m_weakCreatePlayerUI.Target.OnActionCloseUI += () =>
            {
                m_weakCreatePlayerUI.Target = null;

                if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
                {
                    Singleton<PlayerInfo>.Instance.OnActionNickNameChangeResult -= ResultChangeNickName;
                }
            };
        }

        public void FaildBattleAutoRestart(PacketResultCode resultCode, out bool isProcessed)
        {
            isProcessed = false;

            // 캐릭터 선택 UI
            SelectBattleCharacterUI selectBattleCharacterUi = UIManager.Instance.GetOpenedUI<SelectBattleCharacterUI>(UILayer.RuntimeLayer);
            if (selectBattleCharacterUi != null)
            {
                selectBattleCharacterUi.FaildBattleAutoRestart(resultCode, out isProcessed);
                return;
            }
        }

        private void OnEventBackButton()
        {
#if !UNITY_EDITOR
            SystemErrorHandler.RequestQuitGame();
#endif
        }

        private void OnSetupVillageUI(BaseUI targetUI)
        {
            VillageUI ui = targetUI as VillageUI;
            ui.OnActionClickBattleStartButton += OpenTotalWorldMapUI;
            ui.OnActionClickCharacterBoxButton += () =>
            {
                m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Info);
            };
            ui.OnActionClickChallengeMissionButton += OpenChallengeMissionUI;
            ui.OnActionClickFriendButton += OpenFriendUI;
            ui.OnActionClickGuildButton += OpenGuildUI;
            ui.OnActionClickShopButton += OpenShopUI;
            ui.OnActionClickMailButton += OpenMailUI;
            ui.OnActionClickQuestButton += () =>
            {
                OpenQuestListUI(0);
            };
            ui.OnActionClickVisitVillageMenuHero += () =>
            {
                m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Info);
            };
            ui.OnActionClickVisitVillageMenuFriend += OpenFriendUI;
            ui.OnActionClickVisitVillageMenuHome += m_villageScene.OnEventComeBackHome;
            ui.OnActionClickEventDungeonAlarm += OpenDimentionGatebyShortCut;
            m_weakVillageUI.Target = ui;
        }

        private void OnSetupGameOptionUI(BaseUI targetUI)
        {
            GameOptionUI ui = targetUI as GameOptionUI;
            ui.OnActionCloseUI += () =>
            {
                if (Singleton<GameOptionInfo>.IsApplicationIsQuitting == false)
                {
                    Singleton<GameOptionInfo>.Instance.SaveOptionInfos();
                    m_villageScene.OnRefreshedGameOptionInfo();
                }
            };
        }

        private void OnSetupArenaDefenceUI(BaseUI targetUI)
        {
            ArenaDefenceUI ui = targetUI as ArenaDefenceUI;
            ui.OnActionUpdateArenaDeck += m_villageScene.OnEventUpdateArenaDeck;
        }

        private void OnSetupCharacterBoxUI(BaseUI targetUI)
        {
            var ui = targetUI as CharacterBoxUI.CharacterBoxUI;
            ui.OnActionClearAllNewInfo += () =>
            {
                if (m_weakVillageUI.Target != null)
                {
                    m_weakVillageUI.Target.RefreshHeroNewMark();
                }
            };
        }

        private void OnEventClickCreatePlayerUiEnterButton(string nickname)
        {
            if (Singleton<PlayerInfo>.Instance.ReqChangeNickName(nickname) == false)
            {
                m_weakCreatePlayerUI.Target.SetFocus();
            }
        }

        private void DestroyVillageObjectUIs()
        {
            foreach (KeyValuePair<BuildingID, VillageBuildingLockUI> itr in m_villageBuildingLockUiDictionary)
            {
                itr.Value.DestroyUI();
            }
            m_villageBuildingLockUiDictionary.Clear();

            if (m_rubyFountainUI != null)
            {
                OnActionChangeVillageMode -= m_rubyFountainUI.OnEventChangeVillageMode;
                m_rubyFountainUI.DestroyUI();
                m_rubyFountainUI = null;
            }

            if (m_townHallTaxUI != null)
            {
                OnActionChangeVillageMode -= m_townHallTaxUI.OnEventChangeVillageMode;
                m_townHallTaxUI.DestroyUI();
                m_townHallTaxUI = null;
            }

            foreach (var item in m_buildingComingSoonUiList)
            {
                item.DestroyUI();
            }

            m_buildingComingSoonUiList.Clear();
        }

        private void OnEventRefreshBuilding(BuildingID buildingID, int buildingLevel)
        {
            // 해당 건물이 개방되었는지 체크하고 UI 갱신
            if (Singleton<VillageInfoManager>.Instance.IsBuildingOpen(buildingID))
            {
                DestoryVillageBuildingLockUI(buildingID);
            }
        }

        private void LoadVillageBuildingLockUI(VillageObjectComponent villageObject)
        {
            if (m_villageBuildingLockUiDictionary.ContainsKey(villageObject.BuildingID))
            {
                return;
            }

            VillageBuildingLockUI ui = m_uiManager.LoadUIOnHudLayer<VillageBuildingLockUI>();
            if (ui != null)
            {
                ui.SetupUI(villageObject);
                m_villageBuildingLockUiDictionary.Add(villageObject.BuildingID, ui);
            }
        }

        private void DestoryVillageBuildingLockUI(BuildingID buildingID)
        {
            VillageBuildingLockUI ui;
            if (m_villageBuildingLockUiDictionary.TryGetValue(buildingID, out ui))
            {
                ui.DestroyUI();
                m_villageBuildingLockUiDictionary.Remove(buildingID);
            }
        }

        private void SetActiveGachaEvent(bool bActive)
        {
            m_villageScene.SetActiveGachaCameraWork(bActive);
        }

        private void OnGachaRectDragEvent(Vector2 delta)
        {
            m_villageScene.OnGachaRectDragEvent(delta);
        }

        private void OnFinishGachaEvent()
        {
            m_villageScene.OnFinishGachaEvent();
        }

        private void OnSkipGachaEvent()
        {
            m_villageScene.OnSkipGachaEvent();
        }

        private void OnLoadVillageGachaModel(GameCharacterInfo characterInfo)
        {
            m_villageScene.LoadVillageGachaModel(characterInfo);
        }

        protected override void OnEventMissionShortCut(MissionMoveID missionMoveID)
        {
            switch (missionMoveID)
            {
                case MissionMoveID.DailyDungeon:
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek);
                    break;
                case MissionMoveID.SecretDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Secret);
                    break;
                case MissionMoveID.DevilDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Devil);
                    break;
                case MissionMoveID.EventDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Event);
                    break;
                case MissionMoveID.Adventure:
                    OpenTotalWorldMapUI();
                    break;
                case MissionMoveID.HeroSummon:
                    OpenSummonHeroUI();
                    break;
                case MissionMoveID.HeroGrowth:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Growth);
                    break;
                case MissionMoveID.HeroAwaken:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Awakening);
                    break;
                case MissionMoveID.HeroEquipment:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
                    break;
                case MissionMoveID.Arena:
                    OpenArenaUI();
                    break;
                case MissionMoveID.Challenger:
                    OpenArenaUI(ArenaMatchType.ArenaMatchType_TagMatch);
                    break;
                case MissionMoveID.WishSpring:
                    OpenWishSpringUI();
                    break;
                case MissionMoveID.FriendList:
                    OpenFriendUI();
                    break;
                case MissionMoveID.CaveOfTrial:
                    OpenCaveOfTrialUI();
                    break;
                case MissionMoveID.AccumulateDimension:
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek);
                    break;
                case MissionMoveID.GoldenCart:
                    OpenGoldenCartUI();
                    break;
                case MissionMoveID.HeroPassDown:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Growth);
                    break;
                case MissionMoveID.Academy:
                    OpenAcademyUI();
                    break;
                case MissionMoveID.TownHall:
                    OpenTownHallUI();
                    break;
                case MissionMoveID.AwakenDungeon:
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek, WorldID.AlldayWorld);
                    break;
                case MissionMoveID.GuildDungeon:
                    OpenGuildDungeonUIbyShortCut();
                    break;
                case MissionMoveID.Refinery:
                    OpenRefineryUI();
                    break;
                case MissionMoveID.TrainingSchool:
                    OpenTrainingCenterUI();
                    break;
            }

            if (m_weakChallengeMissionUI.Target != null)
            {
                m_weakChallengeMissionUI.Target.DestroyUI();
            }

            if (GuildUI.Instance != null)
            {
                GuildUI.Instance.DestroyUI();
            }

            if (null != PanelEventPopupUI.Instance)
            {
                PanelEventPopupUI.Instance.DestroyUI();
            }
        }

        protected override void OpenSelectBattleCharacterUI(DungeonID dungeonID, SelectBattleCharacterUI.BattleType battleType, ArenaMatchType arenaMatchType = ArenaMatchType.ArenaMatchType_None)
        {
            // 배틀 요청 콜백
            Action<DungeonID> onRequestBattleCallback = BattleStarter.ReqBattleStart;

            // 배틀 인증 요청 콜백
            Action<DungeonID> onRequestBattleAuthCallback = null;

            // 돌아가기 콜백
            Action onPrevButtonCallback = () =>
            {
                if (battleType == SelectBattleCharacterUI.BattleType.Battle_Dungeon)
                {
                    OpenFriendUI();

                    if (SelectBattleCharacterUI.Instance != null)
                    {
                        SelectBattleCharacterUI.Instance.DestroyUIbyCreateOtherUI();
                    }
                }
            };
            UIManager.Instance.OpenSelectBattleCharacterUI(dungeonID, battleType, arenaMatchType,
                onRequestBattleCallback, onRequestBattleAuthCallback,
                onPrevButtonCallback);
        }

        private void ResultChangeNickName(PacketResultCode result)
        {
            if (m_weakCreatePlayerUI.Target == null)
            {
                return;
            }

            switch (result)
            {
                case PacketResultCode.RESULT_SUCCESS:
                    {
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.ProductDescChangeNickname4));
                        m_weakCreatePlayerUI.Target.DestroyUI();
                        break;
                    }
                case PacketResultCode.RESULT_FAIL_CHARACTER_INFO_SQL_UPDATE:
                    {
                        string message = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertNickNameDuplicate);
                        UIManager.Instance.OpenSystemDialog(message, () =>
                        {
                            m_weakCreatePlayerUI.Target.SetFocus();
                        });
                        break;
                    }
                default:
                    m_weakCreatePlayerUI.Target.DestroyUI();
                    break;
            }
        }

        private bool IsOpenBuilding(BuildingID buildingID)
        {
            if (Singleton<VillageInfoManager>.Instance.IsBuildingOpen(buildingID))
            {
                return true;
            }

            VillageBuildingOpenConditionNoticeUI ui = UIManager.Instance.LoadUI<VillageBuildingOpenConditionNoticeUI>();
            if (ui != null)
            {
                ui.SetupUI(buildingID);
            }
            return false;
        }
    }
}
