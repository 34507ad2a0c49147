/*
 * Drives the character growth screen in its two modes, strengthen and evolution. It keeps a target
 * slot, an array of material slots and a growth info panel in step with a CharacterStrengthen
 * controller, which holds the real selection, cost and waiting state. SetupUI must supply the
 * manager, controller and effect UI before EnableStateUI or any selection event, since most
 * methods use the controller without a null check. A character pick either removes that character
 * from its slot or tries to place it, as target first and otherwise as material, and opens a
 * dialog for each refusal code. A growth request runs through a chain of confirmation dialogs,
 * each callback opening the next, before the controller sends it; the nested slot class adds a
 * bonus label and a closed state to the base growth slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Protocol
using Protocol;

// ProtocolSerializer

namespace ProjectRpg.CharacterBoxUI
{
	/// <summary>
	/// 캐릭터 육성(강화, 진화) UI
	/// </summary>
	internal class CharacterStrengthenUI : BaseUI
		, IBoxStateUI
	{
		// [inspector]
		[SerializeField]
		private CharacterGrowthSlotUI m_targetSlotUI;
		[SerializeField]
		private CharacterStrengthenVictimSlotUI[] m_victimSlotUIs;
		[SerializeField]
		private CharacterStrengthenGrowthInfoUI m_growthInfoUI;

		[SerializeField]
		private GameObject m_guideDescObject;
		[SerializeField]
		private Text m_strengthenButtonText;
		[SerializeField]
		private Text m_costText;
		[SerializeField]
		private Color m_costNormalColor;
		[SerializeField]
		private Color m_costNotEnoughColor;
		[SerializeField]
		private GameObject m_strengthenButtonObject;
		[SerializeField]
		private GameObject m_evolutionButtonEffect;

		// [member]
		private IGameCharacterManager m_characterManager;
		/// <summary>
		/// Holds the target and material selection, growth type, cost and waiting flag. It is null
		/// before SetupUI and after OnWillBeClosed, and most methods below assume it is set.
		/// </summary>
		private CharacterStrengthen m_strengthenController;
		/// <summary>
		/// Given the target's info just before a strengthen or evolution request is sent.
		/// </summary>
		private CharacterGrowthDirectionEffectUI m_growthDirectionEffectUI;

		/// <summary>
		/// Last cost read from the controller, compared against the player's gold to pick the cost
		/// text colour.
		/// </summary>
		private int m_cost;

		/***********************************************************
		* property
		***********************************************************/
		public bool IsCanOpen
		{
			// Opening needs a controller and no request still waiting for its response.
			get
			{
				return ( ( m_strengthenController != null ) && ( m_strengthenController.IsWaitResponse == false ) );
			}
		}
		public bool IsCanClose
		{
			get
			{
				// With no controller nothing can be pending, so closing is always allowed.
				if ( m_strengthenController == null ) { return true; }
				return ( m_strengthenController.IsWaitResponse == false );
			}
		}

		public GameCharacterInfo TargetCharacterInfo
		{
			get
			{
				if ( m_strengthenController == null ) { return null; }
				return m_strengthenController.TargetCharacterInfo;
			}
		}

		/***********************************************************
		* event
		***********************************************************/
		public event System.Action OnActionReleaseTargetSlot;

		/***********************************************************
		* public
		***********************************************************/
		public override void Initialize()
		{
			base.Initialize();

			// Each child slot and the info panel are initialized once here; later reuse goes
			// through ResetUI.
			m_targetSlotUI.Initialize();
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.Initialize();
			}
			m_growthInfoUI.Initialize();
		}

		/// <summary>
		/// Only stores the references and refreshes nothing; EnableStateUI draws the screen.
		/// </summary>
		public void SetupUI( IGameCharacterManager characterManager, CharacterStrengthen strengthenController, CharacterGrowthDirectionEffectUI growthDirectionEffectUI )
		{
			m_characterManager = characterManager;
			m_strengthenController = strengthenController;
			m_growthDirectionEffectUI = growthDirectionEffectUI;
		}

		public void EnableStateUI( GameCharacterInfo characterInfo )
		{
			// Without SetupUI the state UI is not shown at all.
			if ( m_strengthenController == null ) { return; }

			SetActive( true );

			// The controller is cleared before the widgets are reset, so the selection and the
			// slots start empty together.
			m_strengthenController.Clear();

			m_targetSlotUI.ResetUI();
			m_growthInfoUI.ResetUI();
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.ResetUI();
			}

			// The result is ignored here; if the character is refused, the screen opens with an
			// empty target slot.
			TrySetTargetSlot( characterInfo );

			RefreshGuideDescObject();
			RefreshStrengthenButtonAndCostText();
		}
		public void DisableStateUI()
		{
			if ( m_strengthenController == null )
			{
				SetActive( false );
				return;
			}

			// Passes false so closing the state does not raise OnActionReleaseTargetSlot. While a
			// request is pending the release is skipped.
			TryReleaseTargetSlot( false );

			SetActive( false );
		}

		public bool IsStrengthenTarget( GameCharacterInfo characterInfo )
		{
			if ( characterInfo == null )								{ return false; }
			if ( m_strengthenController.IsEmptyTargetSlot == true )		{ return false; }

			return ( m_strengthenController.TargetUID == characterInfo.UID );
		}

		public void OnEventEffectCover()
		{
			// nothing
		}
		/// <summary>
		/// The order of checks decides the action. A character already in the target or a material
		/// slot is taken out; otherwise it fills an empty target slot first and only then goes to a
		/// material slot. Example: pick A with no target, and A becomes the target; pick B, and B
		/// becomes a material; pick B again, and it is removed.
		/// </summary>
		public void OnEventCharacterSelected( GameCharacterInfo characterInfo )
		{
			// 타겟 슬롯 등록을  해제한다
			if ( m_strengthenController.TargetUID == characterInfo.UID )
			{
				TryReleaseTargetSlot( true );
			}
			// 재료 슬롯 등록을  해제한다
			else if ( m_strengthenController.IsVictimContain( characterInfo.UID ) == true )
			{
				TryReleaseVictimSlot( characterInfo.UID );
			}
			// 타겟 슬롯 등록을 시도한다
			else if ( m_strengthenController.IsEmptyTargetSlot == true )
			{
				GameResultCode resultCode = TrySetTargetSlot( characterInfo );
				if ( resultCode != GameResultCode.Success )
				{
					DisplayCheckTargetResultDialog( m_strengthenController.StrengthenType, resultCode );
				}
			}
			// 재료 슬롯 등록을 시도한다
			else
			{
				GameResultCode resultCode = TrySetVictimSlot( characterInfo );
				if ( resultCode != GameResultCode.Success )
				{
					DisplayCheckVictimResultDialog( m_strengthenController.StrengthenType, resultCode );
				}
			}
		}
		/// <summary>
		/// On success the updated character is fetched by uid and re-seated, so the slots, info
		/// panel and cost show its new values. Both steps return early while the controller still
		/// reports waiting. Other result codes leave the screen unchanged.
		/// </summary>
		public void OnResultStrengthen( CharacterGrowthType type, PacketResultCode result, long targetUID )
		{
			if ( result == PacketResultCode.SUCCESS )
			{
				GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo( targetUID );

				TryReleaseTargetSlot( false );
				TrySetTargetSlot( characterInfo );
			}
		}

		/***********************************************************
		* listun event, delegate
		***********************************************************/
		private void OnClickTargetSlot( long uid )
		{
			// A click on a slot reporting a uid of zero or less does nothing.
			if ( uid > 0 )
			{
				TryReleaseTargetSlot( true );
			}
		}
		private void OnClickVictimSlot( long uid )
		{
			if ( uid <= 0 ) { return; }

			TryReleaseVictimSlot( uid );
		}

		public void OnClickStrengthenButton()
		{
			// Growth types other than these two are ignored.
			switch ( m_strengthenController.StrengthenType )
			{
				case CharacterGrowthType.Strengthen:	TryReqStrengthen();		break;
				case CharacterGrowthType.Evolution:		TryReqEvolution();		break;
			}
		}

		/***********************************************************
		* protected
		***********************************************************/
		#region open & close & chain
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// DisableStateUI runs before the references are cleared because it needs the
			// controller. After this, IsCanClose is true and IsCanOpen false until SetupUI is
			// called again.
			DisableStateUI();

			m_targetSlotUI.CloseUI();
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.CloseUI();
			}
			m_growthInfoUI.CloseUI();

			m_characterManager = null;
			m_strengthenController = null;
			m_growthDirectionEffectUI = null;
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();

			// Slot clicks are routed here; OnUnchainActions removes the same handlers.
			m_targetSlotUI.OnActionClickSlot += OnClickTargetSlot;
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.OnActionClickSlot += OnClickVictimSlot;
			}
		}
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			m_targetSlotUI.OnActionClickSlot -= OnClickTargetSlot;
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.OnActionClickSlot -= OnClickVictimSlot;
			}
		}

		#endregion

		/***********************************************************
		* private
		***********************************************************/
		private GameResultCode TrySetTargetSlot( GameCharacterInfo characterInfo )
		{
			// Returns Fail without changes while a request is pending. Otherwise the controller
			// decides whether the character is accepted, and on success the target is shown and
			// the material slots are laid out for the growth type. The button and cost refresh run
			// even when the character is refused.
			if ( m_strengthenController.IsWaitResponse == true ) { return GameResultCode.Fail; }

			bool isCanEvolution = false;

			GameResultCode resultCode = m_strengthenController.TrySetTargetSlot( characterInfo );
			if ( resultCode == GameResultCode.Success )
			{
				CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData( characterInfo.CharacterID );
				
				m_targetSlotUI.SetCharacterInfo( characterData, characterInfo.UID, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken );
				m_growthInfoUI.SetTargetInfo( m_strengthenController.StrengthenType, characterInfo );

				switch ( m_strengthenController.StrengthenType )
				{
					case CharacterGrowthType.Strengthen:
						// Strengthen: every material slot opens if the target can still be
						// strengthened, and every slot closes if it cannot.
						bool isCanStrengthen = CharacterStrengthen.IsCanStrengthen( m_strengthenController.TargetCharacterInfo );
						for ( int index = 0; index < m_victimSlotUIs.Length; index++ )
						{
							if ( isCanStrengthen == true )
							{
								m_victimSlotUIs[index].ResetUI();
							}
							else
							{
								m_victimSlotUIs[index].DisableSlot();
							}
						}
						break;

					case CharacterGrowthType.Evolution:
						// Evolution uses only the first material slot, which shows the rank slot
						// icon of the target's rank. Every other slot is closed, and so is slot 0
						// when the target cannot evolve.
						isCanEvolution = CharacterStrengthen.IsCanEvolution( m_strengthenController.TargetCharacterInfo );
						for ( int index = 0; index < m_victimSlotUIs.Length; index++ )
						{
							if ( ( index == 0 ) && ( isCanEvolution == true ) )
							{
								m_victimSlotUIs[index].SetCharacterIcon( Singleton<GameData>.Instance.GetRankSlotIcon( m_strengthenController.TargetCharacterInfo.Rank ) );
							}
							else
							{
								m_victimSlotUIs[index].DisableSlot();
							}
						}
						break;
				}
			}

			// The button shows whenever a target is set, even when that target cannot grow
			// further.
			m_strengthenButtonObject.SetActive( m_strengthenController.IsEmptyTargetSlot == false );
			// The button effect is shown only in evolution mode for a target that can evolve.
			m_evolutionButtonEffect.SetActive( ( isCanEvolution == true ) && ( m_strengthenController.StrengthenType == CharacterGrowthType.Evolution ) );

			RefreshStrengthenButtonAndCostText();

			return resultCode;
		}
		private void TryReleaseTargetSlot( bool isActionInvoke )
		{
			// Skipped while waiting, and again if the controller refuses to clear the target. All
			// material slots are reset as well, because their layout depends on the target.
			if ( m_strengthenController.IsWaitResponse == true ) { return; }

			GameResultCode resultCode = m_strengthenController.TrySetClearTargetSlot();
			if ( resultCode != GameResultCode.Success ) { return; }

			m_targetSlotUI.ResetUI();
			m_growthInfoUI.ResetUI();

			m_strengthenButtonObject.SetActive( false );
			foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
			{
				ui.ResetUI();
			}

			RefreshGuideDescObject();
			RefreshStrengthenButtonAndCostText();

			// Only user-driven releases notify listeners; internal re-seating passes false.
			if ( isActionInvoke )
			{
				if ( OnActionReleaseTargetSlot != null ) { OnActionReleaseTargetSlot(); }
			}
		}

		private GameResultCode TrySetVictimSlot( GameCharacterInfo characterInfo )
		{
			int slotIndex;
			// The controller chooses slotIndex, which then indexes m_victimSlotUIs directly, so
			// the controller's slot positions must fit within this array.
			GameResultCode resultCode = m_strengthenController.TrySetVictimSlot( characterInfo.UID, out slotIndex );
			if ( resultCode == GameResultCode.Success )
			{
				CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData( characterInfo.CharacterID );

				m_victimSlotUIs[slotIndex].SetCharacterInfo( characterData, characterInfo.UID, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken );

				switch ( m_strengthenController.StrengthenType )
				{
					case CharacterGrowthType.Strengthen:
						// Slot closing is recomputed before the projected level, so a material
						// that reaches the cap closes the remaining empty slots.
						RefreshDisableStrengthenVictimSlots();

						m_victimSlotUIs[slotIndex].SetStrengthenValue( m_strengthenController.GetStrengthenValue( characterInfo ) );

						// Recomputed from all placed materials, not just the one just added.
						int nextStrengthenLevel = m_strengthenController.CalculateStrengthenResult();
						m_growthInfoUI.SetNextStrengthenLevel( nextStrengthenLevel );
						break;
					default:
						// Evolution materials show no bonus label.
						m_victimSlotUIs[slotIndex].SetStrengthenValue( 0 );
						break;
				}

				RefreshGuideDescObject();
				RefreshStrengthenButtonAndCostText();
			}

			return resultCode;
		}
		private void TryReleaseVictimSlot( long uid )
		{
			if ( m_strengthenController.IsWaitResponse == true ) { return; }

			if ( m_strengthenController.IsVictimContain( uid ) == true )
			{
				int slotIndex;
				GameResultCode resultCode = m_strengthenController.TrySetClearVictimSlot( uid, out slotIndex );
				if ( resultCode == GameResultCode.Success )
				{
					// The slot is reset first; for evolution, slot 0 then gets its rank icon back
					// instead of staying blank.
					m_victimSlotUIs[slotIndex].ResetUI();

					switch ( m_strengthenController.StrengthenType )
					{
						case CharacterGrowthType.Strengthen:
							RefreshDisableStrengthenVictimSlots();

							int nextStrengthenLevel = m_strengthenController.CalculateStrengthenResult();
							m_growthInfoUI.SetNextStrengthenLevel( nextStrengthenLevel );
							break;
						case CharacterGrowthType.Evolution:
							// 대표 슬롯을 재설정한다.
							if ( slotIndex == 0 )
							{
								m_victimSlotUIs[slotIndex].SetCharacterIcon( Singleton<GameData>.Instance.GetRankSlotIcon( m_strengthenController.TargetCharacterInfo.Rank ) );
							}
							break;
					}

					RefreshGuideDescObject();
					RefreshStrengthenButtonAndCostText();
				}
			}
		}

		private void TryReqStrengthen()
		{
			// Starts the strengthen chain: these checks, then CheckCanStrengthen, then the skill
			// material warning, then the level cap warning, and finally ReqStrengthen. Each
			// dialog's callback moves to the next step.
			if ( ( m_strengthenController.StrengthenType != CharacterGrowthType.Strengthen ) || ( m_strengthenController.IsExistVictim == false ) || ( m_strengthenController.IsEmptyTargetSlot == true ) ) { return; }

			GameResultCode resultCode = CharacterStrengthen.CheckCanStrengthen( m_strengthenController.TargetCharacterInfo );
			if ( resultCode != GameResultCode.Success )
			{
				DisplayCheckTargetResultDialog( m_strengthenController.StrengthenType, resultCode );
				return;
			}

			TryReqStrengthenWithCheckSkillLevelUpMaterialCount();
		}
		private void TryReqStrengthenWithCheckSkillLevelUpMaterialCount()
		{
			if ( ( m_strengthenController == null ) || ( m_growthDirectionEffectUI == null ) ) { return; }

			FamilyID familyID = GameData.GetFamilyID( m_strengthenController.TargetCharacterInfo.CharacterData );
			// Compares how many of the placed materials count toward skill level-ups with the
			// skill levels the target still has left. Example: 1 level left and 3 usable materials
			// gives the partial overflow warning; 0 left gives the full overflow warning. In both
			// cases the dialog's callback continues the chain.
			int useMaterialCount = Singleton<GameCharacterManager>.Instance.GetSkillLevelUpMaterialCount( familyID, m_strengthenController.GetVictimUids() );
			int remainSkillLevelCount = m_strengthenController.TargetCharacterInfo.GetRemainSkillLevelCount();
			if ( remainSkillLevelCount < useMaterialCount )
			{
				if ( remainSkillLevelCount == 0 )
				{
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupSkillOver ),
						TryReqStrengthenWithCheckVictimStrengthenLv );
				}
				else
				{
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupSkillOverMaterial ),
						TryReqStrengthenWithCheckVictimStrengthenLv );
				}
			}
			else
			{
				TryReqStrengthenWithCheckVictimStrengthenLv();
			}
		}
		private void TryReqStrengthenWithCheckVictimStrengthenLv()
		{
			// The target's rank acts as the strengthen cap. Example: level 2 plus a material value
			// of 3 gives 5, which is above rank 4, so the over-cap message is shown; either
			// message still leads to ReqStrengthen.
			int afterRunStrengthenLv = m_strengthenController.TargetCharacterInfo.StrengthenLevel + m_strengthenController.CalculateStrengthenValue();
			if ( afterRunStrengthenLv > m_strengthenController.TargetCharacterInfo.Rank )
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupChaStrengthenOver ),
					ReqStrengthen );
			}
			else
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupChaStrengthen ),
					ReqStrengthen );
			}
		}
		private void ReqStrengthen()
		{
			// Checked again because this runs from a dialog callback, and the screen may have been
			// closed in between, which nulls these references.
			if ( ( m_strengthenController == null ) || ( m_growthDirectionEffectUI == null ) ) { return; }
			if ( ( m_strengthenController.TargetCharacterInfo == null ) || ( m_strengthenController.TargetCharacterInfo.IsValid == false ) ) { return; }

			// The pre-request state is handed over before the request is sent.
			m_growthDirectionEffectUI.SetPrevCharacterInfo( m_strengthenController.TargetCharacterInfo );

			m_strengthenController.ReqStrengthen();
		}

		private void TryReqEvolution()
		{
			// Same chain as strengthen, except that evolution always ends with a single
			// confirmation and has no cap check.
			if ( ( m_strengthenController.StrengthenType != CharacterGrowthType.Evolution ) || ( m_strengthenController.IsExistVictim == false ) || ( m_strengthenController.IsEmptyTargetSlot == true ) ) { return; }

			GameResultCode resultCode = CharacterStrengthen.CheckCanEvolution( m_strengthenController.TargetCharacterInfo );
			if ( resultCode != GameResultCode.Success )
			{
				DisplayCheckTargetResultDialog( m_strengthenController.StrengthenType, resultCode );
				return;
			}

			TryReqEvolutionWithCheckSkillLevelUpMaterialCount();
		}
		private void TryReqEvolutionWithCheckSkillLevelUpMaterialCount()
		{
			if ( ( m_strengthenController == null ) || ( m_growthDirectionEffectUI == null ) ) { return; }

			FamilyID familyID = GameData.GetFamilyID( m_strengthenController.TargetCharacterInfo.CharacterData );
			int useMaterialCount = Singleton<GameCharacterManager>.Instance.GetSkillLevelUpMaterialCount( familyID, m_strengthenController.GetVictimUids() );
			int remainSkillLevelCount = m_strengthenController.TargetCharacterInfo.GetRemainSkillLevelCount();
			if ( remainSkillLevelCount < useMaterialCount )
			{
				if ( remainSkillLevelCount == 0 )
				{
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupSkillOver ),
						TryReqEvolutionWithAlertVictim );
				}
				else
				{
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupSkillOverMaterial ),
						TryReqEvolutionWithAlertVictim );
				}
			}
			else
			{
				TryReqEvolutionWithAlertVictim();
			}
		}

		private void TryReqEvolutionWithAlertVictim()
		{
			if ( ( m_strengthenController == null ) || ( m_growthDirectionEffectUI == null ) ) { return; }

			UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupChaEvolution ),
				ReqEvolution );
		}
		private void ReqEvolution()
		{
			// Re-checked for the same reason as in ReqStrengthen: the dialog may be confirmed
			// after the screen has closed.
			if ( ( m_strengthenController == null ) || ( m_growthDirectionEffectUI == null ) ) { return; }
			if ( ( m_strengthenController.TargetCharacterInfo == null ) || ( m_strengthenController.TargetCharacterInfo.IsValid == false ) ) { return; }

			m_growthDirectionEffectUI.SetPrevCharacterInfo( m_strengthenController.TargetCharacterInfo );

			m_strengthenController.ReqEvolution();
		}

		private void DisplayCheckTargetResultDialog( CharacterGrowthType strengthenType, GameResultCode resultCode )
		{
			// Type-specific messages are tried first. NotStrengthenTarget gets a shared message
			// afterwards, and any other code shows no dialog.
			switch ( strengthenType )
			{
				case CharacterGrowthType.Strengthen:
					if ( resultCode == GameResultCode.StrengthenLevelConditionError )
					{
						UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupChaStrengthenMax ) );
						return;
					}
					break;

				case CharacterGrowthType.Evolution:
					switch ( resultCode )
					{
						case GameResultCode.RankConditionError:
							UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupEvolutionNone ) );
							return;

						case GameResultCode.StrengthenLevelConditionError:
						case GameResultCode.LevelConditionError:
							UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupEvolutionMaxLevelStrengthen ) );
							return;
					}
					break;
			}

			if ( resultCode == GameResultCode.NotStrengthenTarget )
			{
				UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupNotChaStreng ) );
				return;
			}
		}
		private void DisplayCheckVictimResultDialog( CharacterGrowthType strengthenType, GameResultCode resultCode )
		{
			// Result codes not listed here show no dialog.
			switch ( resultCode )
			{
				case GameResultCode.RepresentativeCharacter:
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupStrengthenRepresentative ) );
					break;
				case GameResultCode.LockCharacter:
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupStrengthenLock ) );
					break;
				case GameResultCode.ExistInDeck:
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupStrengthenDefense ) );
					break;
				case GameResultCode.RankConditionError:
					// Stays empty for any other growth type, and then no dialog opens.
					string messageString = string.Empty;
					switch ( strengthenType )
					{
						case CharacterGrowthType.Strengthen:
							// The message is filled with the material rank limit and the maximum
							// rank from the controller.
							messageString = string.Format( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupStrengthenRank ), m_strengthenController.StrengthenVictimRankLimit, m_strengthenController.StrengthenVictimMaxRank );
							break;
						case CharacterGrowthType.Evolution:
							messageString = string.Format( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupEvolutionRank ), m_strengthenController.EvolutionVictimRankLimit );
							break;
					}

					if ( string.IsNullOrEmpty( messageString ) == false )
					{
						UIManager.Instance.OpenSystemDialog( messageString );
					}
					break;

				case GameResultCode.Full:
					UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupChaMaterialFull ) );
					break;
			}
		}

		private void RefreshGuideDescObject()
		{
			if ( m_strengthenController == null ) { return; }

			// The guide text shows only while no material has been placed.
			m_guideDescObject.SetActive( m_strengthenController.IsExistVictim == false );
		}
		private void RefreshStrengthenButtonAndCostText()
		{
			// Skips all refreshing while the application is quitting, which avoids reaching into
			// the GameData singleton then.
			if ( Singleton<GameData>.IsApplicationIsQuitting == true ) { return; }

			if ( m_strengthenController.StrengthenType == CharacterGrowthType.Evolution )
			{
				m_strengthenButtonText.text = Singleton<GameData>.Instance.GetString( StringID.UiChaManageGrowthButtonEvolution );
			}
			else
			{
				m_strengthenButtonText.text = Singleton<GameData>.Instance.GetString( StringID.UiChaManageGrowthButtonStrengthen );
			}

			m_cost = m_strengthenController.GetCost();
			// N0 gives whole numbers with group separators, for example 12500 becomes "12,500"
			// under a comma-grouping culture.
			m_costText.text = string.Format( "{0:N0}", m_cost );
			// Shown in the shortage colour only when gold is below the cost; equal gold counts as
			// enough.
			m_costText.color = ( Singleton<PlayerInfo>.Instance.Gold >= m_cost ) ?
				m_costNormalColor
				: m_costNotEnoughColor;
		}

		private void RefreshDisableStrengthenVictimSlots()
		{
			// Only acts in strengthen mode with a target. If the target's level plus the total
			// material value reaches its rank, every empty open slot closes; otherwise every empty
			// closed slot reopens. Filled slots are left alone. Example: rank 5, level 3,
			// materials +2 gives 5 >= 5, so the slots close; removing a +1 material gives 4, and
			// they reopen.
			if ( m_strengthenController.StrengthenType != CharacterGrowthType.Strengthen ) { return; }
			if ( m_strengthenController.IsEmptyTargetSlot == true ) { return; }

			if ( m_strengthenController.TargetCharacterInfo.StrengthenLevel + m_strengthenController.CalculateStrengthenValue() >= m_strengthenController.TargetCharacterInfo.Rank )
			{
				foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
				{
					if ( ui.IsEmpty == true && ui.IsDisableSlot == false )
					{
						ui.DisableSlot();
					}
				}
			}
			else
			{
				foreach ( CharacterStrengthenVictimSlotUI ui in m_victimSlotUIs )
				{
					if ( ui.IsEmpty == true && ui.IsDisableSlot == true )
					{
						ui.ResetUI();
					}
				}
			}
		}
	}

	/// <summary>
	/// 캐릭터 육성(강화, 진화) 재료 슬롯 UI
	/// </summary>
	internal class CharacterStrengthenVictimSlotUI : CharacterGrowthSlotUI
	{
		// [inspector]
		[SerializeField]
		private Text m_strengthenValueText;

		// [member]
		private int m_strengthenValue;
		
		/***********************************************************
		* property
		***********************************************************/
		public bool IsDisableSlot
		{
			// Set by DisableSlot, and cleared again by ResetUI and SetCharacterInfo.
			get;
			private set;
		}

		/***********************************************************
		* public
		***********************************************************/
		public override void ResetUI()
		{
			base.ResetUI();

			// A reset slot also drops its bonus label and closed state.
			SetStrengthenValue( 0 );

			IsDisableSlot = false;
		}
		public void DisableSlot()
		{
			// ResetUI clears the flag, so it must run before the flag is set to true below.
			ResetUI();

			Texture2D closedIcon = Singleton<GameData>.Instance.GetDisableSlotIcon();
			SetCharacterIcon( closedIcon );

			IsDisableSlot = true;
		}

		public override void SetCharacterInfo( CharacterData characterData, long uid, int rank, int level, int strengthenLevel, bool isAwaken )
		{
			base.SetCharacterInfo( characterData, uid, rank, level, strengthenLevel, isAwaken );

			// Placing a character reopens a closed slot.
			IsDisableSlot = false;
		}

		public void SetStrengthenValue( int value )
		{
			m_strengthenValue = value;
			// Values of zero or less show nothing; for example, 3 is shown as "+3".
			m_strengthenValueText.text = ( m_strengthenValue <= 0 ) ?
				string.Empty
				: string.Format( "+{0}", value );
		}
	}
}
