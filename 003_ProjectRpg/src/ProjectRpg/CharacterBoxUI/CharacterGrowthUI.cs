/*
 * Hosts the growth screen's two tabs, pass-down and strengthen, and forwards box events to
 * whichever tab is current. SetupUI must run before anything else: it wires both tab UIs with
 * their controllers and fills the state table that CurrentStateUI reads, so earlier calls would
 * hit null entries. Tab switches come from the toggles and go through SetChangeGrowthState, which
 * disables the old tab and enables the new one with the remembered target character. The target is
 * set when a selected character qualifies for the current tab and cleared when either tab releases
 * its target slot.
 */
using Protocol;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterGrowthUI : BaseUI, IBoxStateUI
    {
        public enum GrowthUiState
        {
            PassDown,
            Strengthen,

            /// <summary>
            /// _Count is not a real state; it sizes m_stateUis so every state has a slot.
            /// </summary>
            _Count,
        }

        [Serializable]
        private class TabInfo
        {
            public Toggle DefaultToggle = null;
            public GrowthUiState DefaultState;
        }

        [SerializeField]
        private TabInfo m_tabInfo;

        [SerializeField]
        private CharacterPassDownUI m_passDownUI = null;

        [SerializeField]
        private CharacterStrengthenUI m_strengthenUI = null;

        private GrowthUiState m_state;

        /// <summary>
        /// Both always report true, so the outer box never blocks entering or leaving growth.
        /// </summary>
        public bool IsCanOpen { get { return true; } }
        public bool IsCanClose { get { return true; } }

        public GrowthUiState CurrentGrowthUiState    { get { return m_state; } }

        public GameCharacterInfo TargetCharacterInfo { get { return m_targetCharacterInfo; } }
        private GameCharacterInfo m_targetCharacterInfo;

        private readonly IBoxStateUI[] m_stateUis = new IBoxStateUI[(int)GrowthUiState._Count];
        /// <summary>
        /// Reads the entry for m_state, which starts at PassDown, the enum's first value, so before
        /// any switch the pass-down UI is current.
        /// </summary>
        private IBoxStateUI CurrentStateUI { get { return m_stateUis[(int)m_state]; } }

        public override void Initialize()
        {
            base.Initialize();

            m_passDownUI.Initialize();
            m_strengthenUI.Initialize();
        }

        public void SetupUI(IGameCharacterManager characterManager,
            CharacterPassDown passDownController, CharacterStrengthen strengthenController,
            CharacterGrowthDirectionEffectUI growthDirectionEffectUI)
        {
            // A new setup forgets any earlier target so a stale character is not handed to a tab.
            m_targetCharacterInfo = null;

            m_passDownUI.SetupUI(characterManager, passDownController, growthDirectionEffectUI);
            m_strengthenUI.SetupUI(characterManager, strengthenController, growthDirectionEffectUI);

            m_stateUis[(int)GrowthUiState.PassDown] = m_passDownUI;
            m_stateUis[(int)GrowthUiState.Strengthen] = m_strengthenUI;

            // Every tab starts disabled and EnableStateUI later turns on only the chosen one; the
            // null check skips any state without a UI.
            foreach (var stateUi in m_stateUis)
            {
                if (stateUi == null) { continue; }
                stateUi.DisableStateUI();
            }
        }

        public void EnableStateUI(GameCharacterInfo characterInfo)
        {
            SetActive(true);

            OnUnHideModelAndSfxInUI();

            m_targetCharacterInfo = characterInfo;
            // Setting a Unity toggle on raises its value-changed event, so the state switch is
            // left to that event; when the default toggle is already on no event would fire, so
            // the default state is applied directly.
            if (!m_tabInfo.DefaultToggle.isOn)
            {
                m_tabInfo.DefaultToggle.isOn = true;
            }
            else
            {
                SetChangeGrowthState(m_tabInfo.DefaultState);
            }
        }

        public void DisableStateUI()
        {
            OnHideModelAndSfxInUI();

            SetActive(false);
        }

        /// <summary>
        /// Delegates the check to the current tab; with any other state it answers false.
        /// </summary>
        public bool IsGrowthTarget(GameCharacterInfo characterInfo)
        {
            switch (m_state)
            {
                case GrowthUiState.PassDown:
                    return m_passDownUI.IsPassDownTarget(characterInfo);

                case GrowthUiState.Strengthen:
                    return m_strengthenUI.IsStrengthenTarget(characterInfo);

                default:
                    break;
            }

            return false;
        }

        public void OnEventCharacterSelected(GameCharacterInfo characterInfo)
        {
            // The tab handles the selection first, and only then is the character stored as
            // target, and only if the current tab accepts it, so a non-qualifying pick keeps the
            // earlier target.
            CurrentStateUI.OnEventCharacterSelected(characterInfo);


            if (IsGrowthTarget(characterInfo))
            {
                m_targetCharacterInfo = characterInfo;
            }
        }

        public void OnEventEffectCover()
        {
            CurrentStateUI.OnEventEffectCover();
        }

        /// <summary>
        /// Results are passed on only while the matching tab is open; a result arriving while the
        /// other tab is current is dropped.
        /// </summary>
        public void OnResultPassDown(PacketResultCode result, long targetUID)
        {
            if (m_state == GrowthUiState.PassDown)
            {
                m_passDownUI.OnResultPassDown(result, targetUID);
            }
        }

        public void OnResultStrengthen(PacketResultCode result, long targetUID)
        {
            if (m_state == GrowthUiState.Strengthen)
            {
                m_strengthenUI.OnResultStrengthen(CharacterGrowthType.Strengthen, result, targetUID);
            }
        }

        /// <summary>
        /// Evolution has no tab of its own: its result goes to the strengthen UI tagged as
        /// Evolution, and only while the strengthen tab is current.
        /// </summary>
        public void OnResultEvolution(PacketResultCode result, long targetUID)
        {
            if (m_state == GrowthUiState.Strengthen)
            {
                m_strengthenUI.OnResultStrengthen(CharacterGrowthType.Evolution, result, targetUID);
            }
        }

        /// <summary>
        /// Only the on transition switches state; a call with isOn false does nothing.
        /// </summary>
        public void OnToggleChangedPassDownUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeGrowthState(GrowthUiState.PassDown);
            }
        }

        public void OnToggleChangedStrengthenUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeGrowthState(GrowthUiState.Strengthen);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_passDownUI.CloseUI();
            m_strengthenUI.CloseUI();

            m_targetCharacterInfo = null;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_passDownUI.OnActionReleaseTargetSlot += OnEventReleaseTargetSlot;
            m_strengthenUI.OnActionReleaseTargetSlot += OnEventReleaseTargetSlot;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_passDownUI.OnActionReleaseTargetSlot -= OnEventReleaseTargetSlot;
            m_strengthenUI.OnActionReleaseTargetSlot -= OnEventReleaseTargetSlot;
        }

        private void SetChangeGrowthState(GrowthUiState state)
        {
            var currentStateUI = CurrentStateUI;
            var nextStateUI = m_stateUis[(int)state];

            // Either the current tab or the next one can veto the switch, which leaves both tabs
            // and m_state as they are.
            if (!currentStateUI.IsCanClose || !nextStateUI.IsCanOpen)
                return;

            // The old tab is disabled before m_state changes, since CurrentStateUI reads m_state;
            // choosing the same state again disables and re-enables that tab with the current
            // target.
            CurrentStateUI.DisableStateUI();
            m_state = state;
            CurrentStateUI.EnableStateUI(m_targetCharacterInfo);
        }

        /// <summary>
        /// Raised by either tab when it releases its target slot, so the screen forgets the target
        /// too and a later tab switch starts without one.
        /// </summary>
        private void OnEventReleaseTargetSlot()
        {
            m_targetCharacterInfo = null;
        }
    }
}
