/*
 * Popup for editing and saving the arena defence deck. Once opened, it initialises the character
 * list and the per-slot model views, then opens the list. The list's selection events place or
 * clear a 3D model in the view that matches the slot index and, for slot 0, update the leader
 * skill line. Clicking a model sends its uid back through the list's toggle. Ready sends the
 * temporary deck as an UpdateDeck request, and a successful reply copies it into the character
 * manager's ArenaDefence deck, shows a confirmation and raises OnActionUpdateArenaDeck.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaDefenceUI : PopupBaseUI
    {
        [SerializeField] private ArenaDefenceCharListUI m_arenaDefenceCharListUI = null;
        /// <summary>
        /// One view per deck slot. The slot index from the list indexes this array, so it needs at
        /// least as many entries as the deck has slots.
        /// </summary>
        [SerializeField] private ArenaDefCharModelViewUI[] m_arenaDefCharModelViewUis = null;
        [SerializeField] private Text m_leaderSkillText;
        /// <summary>
        /// Leader skill text colors: one for a skill that applies in the arena, the other for a
        /// skill that does not or for an empty leader slot.
        /// </summary>
        [SerializeField] private Color m_canUseLeaderSkillClr;
        [SerializeField] private Color m_canNotUseLeaderSkillClr;
        [SerializeField] private GameObject m_readyButtonObject;

        private IGameCharacterManager m_characterManager = null;
        private readonly Dictionary<long, ArenaDefCharSlotUI> m_itemDictionary = new Dictionary<long, ArenaDefCharSlotUI>();

        public event Action OnActionUpdateArenaDeck;       

        public override void Initialize()
        {
            // Uses the global GameCharacterManager singleton, set before base.Initialize runs.
            m_characterManager = Singleton<GameCharacterManager>.Instance;
            m_leaderSkillText.text = string.Empty;
            base.Initialize();
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // Children are initialised before OpenUI, which raises selection events for the saved
            // deck straight away.
            m_arenaDefenceCharListUI.Initialize();

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.Initialize();
            }

            m_arenaDefenceCharListUI.OpenUI(m_characterManager);
        }

        /// <summary>
        /// Hiding is forwarded to every model view, and unhiding below works the same way.
        /// </summary>
        public override void OnHideModelAndSfxInUI()
        {
            base.OnHideModelAndSfxInUI();

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.OnHideModelAndSfxInUI();
            }
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            base.OnUnHideModelAndSfxInUI();

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.OnUnHideModelAndSfxInUI();
            }
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Drops outside subscribers before the child UIs close.
            OnActionUpdateArenaDeck = null;

            m_arenaDefenceCharListUI.CloseUI();

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.CloseUI();
            }

            // A null manager tells OnResUpdateDeck that the popup has closed.
            m_characterManager = null;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GameRequest>.Instance.OnResUpdateDeck += OnResUpdateDeck;
            m_arenaDefenceCharListUI.OnActionSelectCharSlot += OnEventCharacterSelect;

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.OnActionClickModel += OnClickModel;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Skipped while the application is quitting, so the GameRequest singleton is not
            // touched during shutdown.
            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
                Singleton<GameRequest>.Instance.OnResUpdateDeck -= OnResUpdateDeck;

            m_arenaDefenceCharListUI.OnActionSelectCharSlot -= OnEventCharacterSelect;

            foreach (ArenaDefCharModelViewUI arenaDefCharModelViewUI in m_arenaDefCharModelViewUis)
            {
                arenaDefCharModelViewUI.OnActionClickModel -= OnClickModel;
            }
        }

        private void OnEventCharacterSelect(long uid, int slotIndex, bool isSelect)
        {
            // A negative index means the list changed nothing, e.g. a full deck, a duplicate hero
            // or an unknown character.
            if (slotIndex < 0)
                return;

            if (isSelect)
            {
                SetDefChar3DModel(slotIndex, uid, true);

                // Slot 0 holds the leader, so only that slot changes the leader skill line.
                if (slotIndex == 0)
                    CheckLeaderSkill(m_characterManager.GetCharacterInfo(uid));
            }
            else
            {
                SetDefChar3DModel(slotIndex, uid, false);
                if (slotIndex == 0)
                {
                    ClearLeaderSkill();
                }
            }
        }

        private void OnClickModel(long uid, ChrID chrID)
        {
            // A uid of 0 comes from a cleared view. A real uid is toggled through the list, which
            // removes it from the deck when it is there and so clears this view.
            if (uid == 0L)
                return;

            m_arenaDefenceCharListUI.OnEventCharacterSelect(uid);
        }

        private void SetDefChar3DModel(int slotIdx, long uid, bool isSelect)
        {
            ArenaDefCharModelViewUI modelViewUI = m_arenaDefCharModelViewUis[slotIdx];

            if (modelViewUI != null)
            {
                GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo(uid);

                // Deselection, or a uid with no character info, clears the view.
                if (isSelect && characterInfo != null)
                {
                    modelViewUI.SetModel(uid, characterInfo.CharacterData);
                }
                else
                    modelViewUI.ClearModel();
            }
        }

        private void SaveDeckInfo()
        {
            // Sends the temporary deck; the stored deck changes only in OnResUpdateDeck after a
            // successful reply.
            Singleton<GameRequest>.Instance.UpdateDeck(new PkReqUpdateDeck
            {
                DeckInfo = m_arenaDefenceCharListUI.ArenaTempDeckInfo.ExportPkDeckInfo()
            });
        }

        private void OnResUpdateDeck(PkResUpdateDeck pkResUpdateDeck)
        {
            // Only a successful result goes on to update the stored deck.
            if (NetEventErrorHandler.CheckPacketResult(pkResUpdateDeck.Result, typeof(PkResUpdateDeck).ToString()))
            {
                if (m_characterManager == null)
                {
                    return;
                }

                CharacterDeckInfo characterDeckInfo = m_characterManager.GetDeckInfo(DeckType.ArenaDefence);

                if (characterDeckInfo == null || m_arenaDefenceCharListUI == null || m_arenaDefenceCharListUI.ArenaTempDeckInfo == null)
                    return;

                // Checked before the copy: if the stored deck was still empty, the arena ranking
                // is requested as well.
                if (characterDeckInfo.IsEmpty())
                {
                    Singleton<GameRequest>.Instance.GetArenaRanking();
                }

                // Every stored slot is cleared first, then each one is set from the same index of
                // the temporary deck.
                for (int i = 0; i < characterDeckInfo.Count; i++)
                {
                    characterDeckInfo.ClearSlot(i);
                }

                for (int i = 0; i < characterDeckInfo.Count; i++)
                {
                    characterDeckInfo.SetSlot(i, m_arenaDefenceCharListUI.ArenaTempDeckInfo.GetSlot(i));
                }

                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupArenaDefenceConfirm), null, UILayer.None);

                if (OnActionUpdateArenaDeck != null)
                    OnActionUpdateArenaDeck();
            }
        }

        /// <summary>
        /// Always resets to the empty line first, so a character without a leader skill shows the
        /// empty text.
        /// </summary>
        private void CheckLeaderSkill(GameCharacterInfo characterInfo)
        {
            ClearLeaderSkill();

            if (characterInfo == null)
                return;

            SetLeaderSkillInfo(characterInfo);
        }

        private void SetLeaderSkillInfo(GameCharacterInfo characterInfo)
        {
            // Checks skill indices 0 to 4. A leader skill found later overwrites an earlier one,
            // and missing skill or resource data stops the scan.
            for (int i = 0; i < 5; i++)
            {
                CharacterSkillInfo characterSkillInfo = characterInfo.GetSkillInfo(i);

                if (characterSkillInfo != null)
                {
                    SkillData skillData = GameData.Instance.GetSkillData(characterSkillInfo.SkillID);

                    if (skillData == null)
                        return;

                    if (skillData.SkillType == SkillType.LeaderSkill)
                    {
                        SkillResourceData skillResourceData = GameData.Instance.GetSkillResourceData(skillData.Id);

                        if (skillResourceData == null)
                            return;

                        WorldType worldType = GameData.Instance.GetWorldType(DungeonID.DungeonArena);
                        // Compares the leader skill type with the arena's world type; a mismatch
                        // shows the text in the can-not-use color.
                        bool isMatch = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, worldType);
                        SetLeaderSkillText(skillResourceData, isMatch);
                    }
                }
            }
        }

        private void ClearLeaderSkill()
        {
            // Shows the label plus the empty-slot text, in the can-not-use color.
            m_leaderSkillText.text = string.Format("{0} {1}",
                GameData.Instance.GetString(StringID.UiExplorationReadyReaderSkill),
                GameData.Instance.GetString(StringID.UiExplorationReadyReaderSkillEmpty));

            m_leaderSkillText.color = m_canNotUseLeaderSkillClr;
        }

        private void SetLeaderSkillText(SkillResourceData skillResourceData, bool isMatch)
        {
            m_leaderSkillText.text = string.Format("{0} {1}",
                GameData.Instance.GetString(StringID.UiExplorationReadyReaderSkill),
                GameData.Instance.GetString(skillResourceData.Desc));
            m_leaderSkillText.color = isMatch ? m_canUseLeaderSkillClr : m_canNotUseLeaderSkillClr;
        }

        private bool IsArenaDefenceDeckEmpty()
        {
            return m_arenaDefenceCharListUI.ArenaTempDeckInfo.IsEmpty();
        }

        public void OnClickReady()
        {
            // An empty temporary deck is never sent; an alert is shown instead.
            if (IsArenaDefenceDeckEmpty())
            {
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupArenaDefenceDecNo), null, UILayer.None);
            }
            else
            {
                SaveDeckInfo();
            }
        }
    }
}
