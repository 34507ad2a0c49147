/*
 * Runs the awakening tab of the character box: it holds an optional awakening controller and three
 * child panels (process, completion and ability info), and each time a character is targeted it
 * chooses which panels to show from that character's awakening state. With a controller, the state
 * comes from the controller after it accepts the target. Without one, the state is worked out from
 * the character data alone, and no awakening request can be made. SetupUI should run before the
 * tab is enabled so that the process panel knows the visit mode. A request first shows a
 * confirmation dialog and is then sent through the controller.
 */
using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
	internal class CharacterAwakeningUI : BaseUI, IBoxStateUI
	{
		[SerializeField]
		private CharacterAwakeningProcessUI m_processUI;
		[SerializeField]
		private CharacterAwakeningCompletionUI m_completionUI;
		[SerializeField]
		private CharacterAwakeningAbilityInfoUI	m_abilityInfoUI;

		private CharacterAwaken m_awakenController;


		/// <summary>
		/// Same rule as IsCanClose: always true in visit mode; otherwise it needs a controller that
		/// is not waiting for a server response, so the tab cannot change while a request is
		/// pending.
		/// </summary>
		public bool IsCanOpen
		{
			get
			{
				if (IsVisitMode) {
					return true;
				}
				return m_awakenController != null && !m_awakenController.IsWaitResponse;
			}
		}
		public bool IsCanClose
		{
			get
			{
				if (IsVisitMode) {
					return true;
				}
				return m_awakenController != null && !m_awakenController.IsWaitResponse;
			}
		}

		public bool		IsVisitMode
		{
			get;
			private set;
		}
		/// <summary>
		/// Cascades initialization to all three child panels after the base.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			m_processUI.Initialize();
			m_completionUI.Initialize();
			m_abilityInfoUI.Initialize ();
		}

		public void SetupUI(CharacterAwaken awakenController, bool isVisitMode)
		{
			m_awakenController	= awakenController;

			IsVisitMode	= isVisitMode;
			m_processUI.SetupUI(IsVisitMode);
		}

		/// <summary>
		/// Forwards only to children that are active, so inactive panels are not toggled.
		/// </summary>
		public override void OnHideModelAndSfxInUI()
		{
			base.OnHideModelAndSfxInUI();

			if (m_processUI.gameObject.activeSelf) {
				m_processUI.OnHideModelAndSfxInUI ();
			}
			if (m_completionUI.gameObject.activeSelf) {
				m_completionUI.OnHideModelAndSfxInUI ();
			}
		}

		public override void OnUnHideModelAndSfxInUI()
		{
			base.OnUnHideModelAndSfxInUI();

			if (m_processUI.gameObject.activeSelf) {
				m_processUI.OnUnHideModelAndSfxInUI ();
			}
			if (m_completionUI.gameObject.activeSelf) {
				m_completionUI.OnUnHideModelAndSfxInUI ();
			}
		}

		/// <summary>
		/// Unhides before SetTargetSlot, so the panel chosen there starts with its models visible.
		/// </summary>
		public void EnableStateUI(GameCharacterInfo characterInfo)
		{
			SetActive(true);

			OnUnHideModelAndSfxInUI ();
	
			SetTargetSlot(characterInfo);
		}

		public void DisableStateUI()
		{
			OnHideModelAndSfxInUI ();

			SetActive(false);
		}

		public void OnEventCharacterSelected(GameCharacterInfo characterInfo)
		{
			SetTargetSlot (characterInfo);
		}

		public void OnEventEffectCover()
		{
		}

		/// <summary>
		/// Runs the state selection again so the panel matches the character after the result, for
		/// example switching from StandBy to Completed.
		/// </summary>
		public void OnResultAwakening(GameCharacterInfo targetCharacterInfo)
		{
			SetTargetSlot (targetCharacterInfo);
		}

		public void OnClickAwakeningButton()
		{
			if (IsVisitMode) {
				return;
			}
			TryReqAwakening ();
		}

		protected override void OnWillBeClosed()
		{	
			base.OnWillBeClosed();
		
			m_processUI.CloseUI ();
			m_completionUI.CloseUI ();
			m_abilityInfoUI.CloseUI ();
		}

		#region Slot sateUI

		/// <summary>
		/// A null character is logged and ignored. With a controller, a rejected target UID is
		/// logged and leaves the panels as they were.
		/// </summary>
		private void SetTargetSlot(GameCharacterInfo characterInfo)
		{
			if (characterInfo == null) {
				DalnoTix.LogError ("Failed set target slot : character is null");
				return;
			}

			CharacterAwaken.AwakeningState state;
			if (m_awakenController != null) {
				if (m_awakenController.SetTargetSlot (characterInfo.UID) == false) {
					DalnoTix.LogError ("Failed set target slot : " + characterInfo.UID);
					return;
				}
				state = m_awakenController.State;
			} else {
				state = CharacterAwaken.GetAwakeningState (characterInfo.CharacterData);
			}

			switch (state) {
			case CharacterAwaken.AwakeningState.StandBy:
				m_completionUI.DisableUI ();
				// The awaken button is enabled only with a controller and either a positive target
				// UID or enough material; with no controller it is always disabled.
				m_processUI.EnableUI (characterInfo, m_awakenController != null && (m_awakenController.TargetUID > 0 || m_awakenController.IsEnoughAwakenMaterial), this);
				m_abilityInfoUI.EnableUI (characterInfo.CharacterData);  
				break;
			case CharacterAwaken.AwakeningState.Completed:
				m_processUI.DisableUI ();
				m_completionUI.EnableUI (characterInfo, this);
				m_abilityInfoUI.EnableUI (characterInfo.CharacterData);
				break;
			// An impossible awakening shows the completion panel and hides ability info.
			case CharacterAwaken.AwakeningState.Impossible:
				m_processUI.DisableUI ();
				m_abilityInfoUI.DisableUI ();
				m_completionUI.EnableUI (characterInfo, this);
				break;
			}
		}
		#endregion

		#region Awakening
		/// <summary>
		/// Does nothing without a controller, without a target (UID of 0 or less) or while a
		/// response is pending. Only the AwakenMaterialConditionError result gets a follow-up
		/// dialog here; other result codes are not handled in this method.
		/// </summary>
		private void TryReqAwakening()
		{
			if (m_awakenController == null) {
				return;
			}

			if (m_awakenController.TargetUID <= 0 || m_awakenController.IsWaitResponse) {
				return;
			}
			string addString = Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupChaAwaken);
			UIManager.Instance.OpenSystemDialog (addString, () => {
				GameResultCode resultCode = m_awakenController.ReqAwakening ();
				if (resultCode == GameResultCode.AwakenMaterialConditionError) {
					UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupChaAwakenLack), 
						null, UILayer.None);
				}
			});
		}
		#endregion Awakening
	}
}
