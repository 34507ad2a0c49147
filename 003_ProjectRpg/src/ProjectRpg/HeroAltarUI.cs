/*
 * The top-level altar screen. It combines a hero list with the recipe panel, adds gold and cash
 * readouts, and shows a lock overlay when the altar building isn't open. Clicking a hero in the
 * list loads its AltarData into HeroAltarInfoUI. The summon button forwards to that panel, or
 * shows the required level when the altar is locked. A successful synthesis reply updates gold and
 * inventory, plays a 6.5-second effect, then shows the new hero and refreshes the recipe panel.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

namespace ProjectRpg
{
    public class HeroAltarUI : PopupBaseUI
    {
        [UnityEngine.SerializeField]
        HeroAltarHeroListUI m_heroAltarHeroListUI;
        [UnityEngine.SerializeField]
        HeroAltarInfoUI m_heroAltarInfoUI;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_title;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_effectObj;
        [UnityEngine.SerializeField]
        Text m_textGold;
        [UnityEngine.SerializeField]
        Text m_textCash;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_lock;

        public override void Initialize()
        {
            base.Initialize();

            m_heroAltarHeroListUI.Initialize();
            m_heroAltarInfoUI.Initialize();

            var buildingData = Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageHeroAltar);
            m_title.text = Singleton<GameData>.Instance.GetString(buildingData.Name);

            m_effectObj.SetActive(false);
            
            // The readouts start from the current values, and later changes arrive through the
            // PlayerInfo events subscribed in OnChainActions.
            OnRefreshCash(Singleton<PlayerInfo>.Instance.Cash);
            OnRefreshGold(Singleton<PlayerInfo>.Instance.Gold);
        
            // The lock state is read only here, so it does not change while the screen is open.
            RefreshLockState();
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();
        }

        public void OnClickSummonHero()
        {
            if(IsBuildingOpen())
            {
                m_heroAltarInfoUI.ReqSummonHero();
            }
            else
            {
                var buildingData = Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageHeroAltar);
                if(buildingData == null) { return; }

                // The building's required user level fills the placeholder in the open-condition
                // message.
                var message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupVillageOpenConditionDesc2), buildingData.OpenUserLevel);
                UIManager.Instance.OpenSystemDialog(message);
            }
        }

        public void OnClickClose()
        {
            // Closing, including through the back button, is ignored while the summon effect
            // object is active.
            if(!m_effectObj.activeSelf)
                DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // The child panels are closed with the screen so that their close hooks run, for
            // example HeroAltarInfoUI clearing its picks.
            m_heroAltarHeroListUI.CloseUI();
            m_heroAltarInfoUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_heroAltarHeroListUI.OnActionClickHeroSlot += SelectHero;
            Singleton<GameRequest>.Instance.OnResCharacterSynthesis += OnResCharacterSynthesis;
            Singleton<PlayerInfo>.Instance.OnActionSetCash += OnRefreshCash;
            Singleton<PlayerInfo>.Instance.OnActionSetGold += OnRefreshGold;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_heroAltarHeroListUI.OnActionClickHeroSlot -= SelectHero;

            // Singleton unsubscribes are skipped once the singleton reports that the application
            // is quitting. The hero list handler is removed in every case.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResCharacterSynthesis -= OnResCharacterSynthesis;
            }

            if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetCash -= OnRefreshCash;
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= OnRefreshGold;
            }
        }

        void SelectHero(ChrID chrID)
        {
            AltarData data = Singleton<GameData>.Instance.GetAltarData(chrID);
            m_heroAltarInfoUI.SetUp(data);
        }

        void OnResCharacterSynthesis(Protocol.PkResCharacterSynthesis pkResCharacterSynthesis)
        {
            // A failed result stops here, leaving gold, inventory and the effect untouched.
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterSynthesis.Result, typeof(Protocol.PkResCharacterSynthesis).ToString()) == false)
                return;
                
            // Server state is applied in this order: gold, then removal of each sacrificed UID,
            // then the new character. The later Refresh therefore sees the final inventory.
            Singleton<PlayerInfo>.Instance.SetGold(pkResCharacterSynthesis.Gold);
            
            if (pkResCharacterSynthesis.VictimUidList != null)
            {
                foreach (var uid in pkResCharacterSynthesis.VictimUidList)
                {
                    Singleton<GameCharacterManager>.Instance.Victimized(uid);
                }
            }
            
            Singleton<GameCharacterManager>.Instance.AddToInventory(pkResCharacterSynthesis.NewCharacterInfo, true);
            
            m_effectObj.SetActive(true);
            SoundManager.PlaySFX("SE_HeroAltar_Fusion"); 
            // After 6.5 seconds the effect is hidden, the new hero's info popup opens and the
            // recipe panel refreshes.
            StartCoroutine(CoroutineUtil.DelayStart(6.5f, ()=>
            {
                OnEffectEventEnd(pkResCharacterSynthesis.NewCharacterInfo.Uid);
            }));

            FirebaseAnalytics.LogEvent("SUMMON_HERO_ALTAR",
                new Parameter("HERO_NAME", ((ChrID) pkResCharacterSynthesis.NewCharacterInfo.CharacterId).ToString()));
        }

        void OnEffectEventEnd(long uid)
        {
            m_effectObj.SetActive(false);
            var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uid);
            // If the new UID isn't found in the inventory, the popup is skipped but the refresh
            // still runs.
            if (characterInfo != null)
            {
                var commonCharacterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
                commonCharacterInfoUI.Setup(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level,
                    characterInfo.StrengthenLevel, characterInfo.IsAwaken,
                    characterInfo.GetCharacterEquipmentDatas());
            }
            
            // Refresh reruns SetUp for the same recipe, which drops the used picks and recomputes
            // which slots are dimmed.
            m_heroAltarInfoUI.Refresh();
        }

        void OnRefreshCash(int cash)
        {
            m_textCash.text = string.Format("{0:N0}", cash);
        }

        void OnRefreshGold(int gold)
        {
            m_textGold.text = string.Format("{0:N0}", gold);
        }
        
        void RefreshLockState()
        {
            m_lock.SetActive(!IsBuildingOpen());
        }

        bool IsBuildingOpen() => Singleton<VillageInfoManager>.Instance.IsBuildingOpen(BuildingID.VillageHeroAltar);
    }
}
