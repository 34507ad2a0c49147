/*
 * Shows one altar recipe: the hero it summons, up to four required sacrifice characters and the
 * gold cost. It also records which owned copy the player picked for each sacrifice slot. SetUp
 * fills the slots and drops earlier picks. Clicking a slot opens SelectSacrificeUI, and the choice
 * comes back through OnSelectSacrificeCharacter into m_characterUidDictionary. The hero slot stays
 * dimmed until CheckSummonHero finds every required slot filled, and ReqSummonHero sends the
 * picked UIDs to the server.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
    public class HeroAltarInfoUI : BaseUI
    {
        [UnityEngine.SerializeField]
        HeroAltarInfoSlotItemUI m_altarHeroSlot;
        
        [UnityEngine.SerializeField]
        HeroAltarInfoSlotItemUI[] m_altarSacrificeSlots;
        
        [UnityEngine.SerializeField]
        HeroAltarSlotTooltip m_altarSlotTooltip;
        
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_cost;

        AltarData m_altarData;
        /// <summary>
        /// Maps a sacrifice slot index (0 to 3, in the order RequireChrId01 to 04) to the UID of
        /// the copy picked for it. A missing key means the slot has no pick yet.
        /// </summary>
        readonly Dictionary<int, long> m_characterUidDictionary = new Dictionary<int, long>();

        public override void Initialize()
        {
            base.Initialize();
            m_altarSlotTooltip.Initialize();
            // With m_altarData null after ClearAll, tooltips, slot clicks and CheckSummonHero do
            // nothing until a recipe is set.
            ClearAll();
            m_altarSlotTooltip.SetActive(false);
        }

        public void SetUp(AltarData data)
        {
            if (data == null)
            {
                ClearAll();
                return;
            }

            m_altarData = data;

            var characterData = Singleton<GameData>.Instance.GetCharacterData(data.ID);
            var rank = characterData == null ? 0 : characterData.BirthRank;
            // The summoned hero is shown at its birth rank, level 1 and no strengthening. A
            // missing character record gives rank 0.
            m_altarHeroSlot.SetUp(characterData, rank, 1, 0, GameData.IsAwaken(characterData));
            m_altarHeroSlot.SetDisable(true);
            
            ChrID[] chrIds = { data.RequireChrId01, data.RequireChrId02, data.RequireChrId03, data.RequireChrId04 };
            for (var idx = 0; idx < m_altarSacrificeSlots.Length; ++idx)
            {
                var chrId = chrIds[idx];
                var slotUI = m_altarSacrificeSlots[idx];
                characterData = Singleton<GameData>.Instance.GetCharacterData(chrId);
                // Each requirement is shown at the hero's birth rank, at that rank's max level and
                // with a strengthen level equal to the rank. This is the minimum that
                // HeroAltarUtil.IsEnoughToSacrifice accepts; for example, a birth rank of 3 shows
                // each sacrifice at rank 3, strengthen 3 and the rank-3 max level.
                var rankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID)rank);
                slotUI.SetUp(characterData, rank, rankData.MaxLevel, rank, GameData.IsAwaken(characterData));
                
                var characterInfo = Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfo(chrId);
                // A slot is dimmed when the inventory copy returned for that ID can't be
                // sacrificed at this rank, and also when no copy is owned.
                var isDisable = HeroAltarUtil.IsEnoughToSacrifice(characterInfo, rank) == false;
                slotUI.SetDisable(isDisable);
                slotUI.Select(false);
            }
            // Picks from a previous recipe, or from before a Refresh, are dropped, so the hero
            // slot stays dimmed until the player chooses again.
            m_characterUidDictionary.Clear();
            // N0 adds group separators and no decimals, so a cost of 15000 shows as 15,000 under a
            // culture that uses commas.
            m_cost.text = string.Format("{0:N0}", m_altarData.GoldCost);
        }

        public void Refresh()
        {
            SetUp(m_altarData);
        }

        public void ReqSummonHero()
        {
            var isAllSet = CheckSummonHero();
            if(!isAllSet)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarHeroLackNotice));
                return;
            }
            
            var characterSynthesister = new Protocol.PkReqCharacterSynthesis()
            {
                CharacterId = (int)m_altarData.ID,
                VictimUidList = new List<long>(m_characterUidDictionary.Values),
            };
            Singleton<GameRequest>.Instance.SynthesisCharacter(characterSynthesister);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_characterUidDictionary.Clear();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // Only the sacrifice slots are subscribed here; the hero slot's events are not handled
            // by this panel.
            foreach (var slot in m_altarSacrificeSlots)
            {
                slot.OnActionShowTooltip += ShowTooltip;
                slot.OnActionHideTooltip += HideTooltip;
                slot.OnActionSelectSlot += SelectReqChrSlot;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (var slot in m_altarSacrificeSlots)
            {
                slot.OnActionShowTooltip -= ShowTooltip;
                slot.OnActionHideTooltip -= HideTooltip;
                slot.OnActionSelectSlot -= SelectReqChrSlot;
            }
        }

        void ClearAll()
        {
            m_altarHeroSlot.ResetUI();

            foreach (var slot in m_altarSacrificeSlots)
            {
                slot.ResetUI();
            }

            m_altarData = null;
            m_cost.text = string.Empty;
        }

        void SelectReqChrSlot(ChrID chrID)
        {
            if (m_altarData == null)
            {
                return;
            }

            var selectSacrificeUI = UIManager.Instance.LoadUI<SelectSacrificeUI>();
            // The slot's current pick is passed so the list can preselect it; 0 means the slot has
            // none.
            selectSacrificeUI.SetUp(m_altarData, chrID, GetSelectedSacrificeSlotUID(chrID));
            // The popup clears its own event when it closes, so this handler does not stay
            // attached after it.
            selectSacrificeUI.OnActionSelectSacrificeCharacter += OnSelectSacrificeCharacter;
        }

        void HideTooltip()
        {
            m_altarSlotTooltip.SetActive(false);
        }

        void ShowTooltip(ChrID chrID)
        {
            if (m_altarData == null)
            {
                return;
            }

            // The take-hint text is chosen by which requirement field matches the ID, checked from
            // 01 to 04. If two fields hold the same ID, the earlier one wins; if none matches, the
            // value stays null.
            TakeHeroTextData takeHeroData = null;
            if (chrID == m_altarData.RequireChrId01)
            {
                takeHeroData = Singleton<GameData>.Instance.GetTakeHeroTextData(m_altarData.ChrId01takeText);
            }
            else if (chrID == m_altarData.RequireChrId02)
            {
                takeHeroData = Singleton<GameData>.Instance.GetTakeHeroTextData(m_altarData.ChrId02takeText);
            }
            else if (chrID == m_altarData.RequireChrId03)
            {
                takeHeroData = Singleton<GameData>.Instance.GetTakeHeroTextData(m_altarData.ChrId03takeText);
            }
            else if (chrID == m_altarData.RequireChrId04)
            {
                takeHeroData = Singleton<GameData>.Instance.GetTakeHeroTextData(m_altarData.ChrId04takeText);
            }

            var altarCharacterData = Singleton<GameData>.Instance.GetCharacterData(m_altarData.ID);
            
            // The notice is judged against the summoned hero's birth rank, the same rank SetUp
            // uses for the slot checks.
            m_altarSlotTooltip.SetUp(Singleton<GameData>.Instance.GetCharacterData(chrID), 
                takeHeroData, altarCharacterData.BirthRank);
        }

        void OnSelectSacrificeCharacter(ChrID chrID, long uid)
        {
            // The slot is found by the character ID shown in it, preferring the slot that holds
            // this copy, then an empty one. A -1 means the ID is in no slot and the choice is ignored.
            var idx = GetSacrificeSlotIdx(chrID, uid);
            if(idx < 0) { return; }
            
            var targetSlot = m_altarSacrificeSlots[idx];
            // The same UID arriving again removes the pick, a different UID replaces it, and an
            // empty slot takes it. For example, if slot 1 holds 42, receiving 42 clears slot 1,
            // while receiving 57 makes slot 1 hold 57.
            if (m_characterUidDictionary.ContainsKey(idx))
            {
                if (m_characterUidDictionary[idx] == uid)
                {
                    targetSlot.Select(false);
                    m_characterUidDictionary.Remove(idx);
                }
                else
                {
                    m_characterUidDictionary[idx] = uid;
                    targetSlot.Select(true);
                }
            }
            else
            {
                m_characterUidDictionary.Add(idx, uid);
                targetSlot.Select(true);
            }
            
            // The hero slot brightens only once every required slot has a pick, and dims again
            // when a pick is removed.
            m_altarHeroSlot.SetDisable(CheckSummonHero() == false);
        }

        /// <summary>
        /// Returns the first slot that shows the ID, or -1. When two slots show the same ID, only
        /// the first slot's pick is found.
        /// </summary>
        int GetSacrificeSlotIdx(ChrID chrID)
        {
            for (var idx = 0; idx < m_altarSacrificeSlots.Length; ++idx)
            {
                var slotUI = m_altarSacrificeSlots[idx];
                if (slotUI.CharacterData != null && slotUI.CharacterData.ID == chrID)
                {
                    return idx;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Example: slots 0 and 2 both show the ID, slot 0 holds UID 7 and slot 2 is empty. UID 7
        /// returns 0 at once. UID 9 first sets found to 0, then moves to 2, because 0 is filled and
        /// 2 is not. If the slots hold 7 and 8, UID 9 stays on 0 and replaces that pick.
        /// </summary>
        int GetSacrificeSlotIdx(ChrID chrID, long uid)
        {
            var found = -1;
            for (var idx = 0; idx < m_altarSacrificeSlots.Length; ++idx)
            {
                var slotUI = m_altarSacrificeSlots[idx];
                if (slotUI.CharacterData == null || slotUI.CharacterData.ID != chrID)
                {
                    continue;
                }

                if (m_characterUidDictionary.TryGetValue(idx, out var held) && held == uid)
                {
                    return idx;
                }

                if (found < 0 || (m_characterUidDictionary.ContainsKey(found) && !m_characterUidDictionary.ContainsKey(idx)))
                {
                    found = idx;
                }
            }

            return found;
        }

        long GetSelectedSacrificeSlotUID(ChrID chrID)
        {
            var idx = GetSacrificeSlotIdx(chrID);
            if (idx < 0)
            {
                // A return of 0 stands for no pick, and SacrificeListUI.Setup skips preselection
                // for it.
                return 0;
            }
            
            m_characterUidDictionary.TryGetValue(idx, out var uid);
            return uid;
        }

        bool CheckSummonHero()
        {
            if (m_altarData == null)
            {
                return false;
            }
            
            // Slot indices 0 to 3 pair with requirement fields 01 to 04, and a ChrNone requirement
            // needs no pick. With 04 set to ChrNone, picks in slots 0, 1 and 2 are enough.
            if (m_altarData.RequireChrId01 != ChrID.ChrNone && !m_characterUidDictionary.ContainsKey(0)) { return false; }
            if (m_altarData.RequireChrId02 != ChrID.ChrNone && !m_characterUidDictionary.ContainsKey(1)) { return false; }
            if (m_altarData.RequireChrId03 != ChrID.ChrNone && !m_characterUidDictionary.ContainsKey(2)) { return false; }
            if (m_altarData.RequireChrId04 != ChrID.ChrNone && !m_characterUidDictionary.ContainsKey(3)) { return false; }

            return true;
        }
    }
}
