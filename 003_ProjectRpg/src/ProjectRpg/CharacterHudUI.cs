/*
 * Shows a floating HUD over one battle character: HP and attack-point bars, a level with an
 * elemental background, a skill-target mark, a buff list, and pop-up labels for damage, recovery,
 * buffs, skill casts and revives. SetupUI must run after Initialize. It stores the target and
 * subscribes every handler to the target's events and to its Attribute and Status. It also copies
 * the target's death and viewport state. From then on the target drives the HUD by raising those
 * events, while IBattleUIStateHandler callbacks switch summon and auto mode. RefreshActive and
 * RefreshTargetMark recompute visibility from the stored flags, and OnWillBeClosed removes the
 * subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameLogic;

namespace ProjectRpg
{
	public class CharacterHudUI : ManagedUI, IBattleUIStateHandler
	{
		#region Components

		[SerializeField]
		Image m_hpBar;

		[SerializeField]
		Image m_attackPointBar;

		[SerializeField]
		Text m_level;

		[SerializeField]
		Image m_levelBg;

		[SerializeField]
		Image m_targetMark;

		[SerializeField]
		BuffContainerUI m_buffContainerUI;

		[SerializeField]
		BattleLabelContainerUI m_battleLabelContainerUI;

		#endregion

		#region Values

		/// <summary>
		/// Flags combined by RefreshActive: the HUD is shown only while the target exists, is
		/// enabled, is not dead and is inside the viewport.
		/// </summary>
		bool m_isTargetEnable;
		bool m_isTargetInsideViewport;
		bool m_isTargetDeath;
		/// <summary>
		/// Target-mark state set by the skill-target selection event; RefreshTargetMark hides the
		/// mark whenever summon or auto mode is on.
		/// </summary>
		bool m_isActiveTargetMark;
		CorrelationType m_targetMarkCorrelationType;
		bool m_isSummonState;
		bool m_isAutoMode;

		/// <summary>
		/// World-space height added above the target's HeadDummy, used for the follow offset and
		/// for every label spawned over the head.
		/// </summary>
		const float hudHeightSpace = 0.2f;

		/// <summary>
		/// The target is stored only through this wrapper and is read and written via the
		/// TargetBattleObject property.
		/// </summary>
		readonly WeakReference<BattleObjectComponent> m_weakTargetBattleObject = new WeakReference<BattleObjectComponent>(null);

		#endregion

		#region UI Override

		public override void Initialize()
		{
			base.Initialize();

			m_buffContainerUI.Initialize();

			m_battleLabelContainerUI.Initialize();

			// Starts as inside so the HUD is not hidden before SetupUI reads the real viewport
			// state from the target.
			m_isTargetInsideViewport = true;
		}

		public void SetupUI(Camera targetCamera, BattleObjectComponent targetBattleObject)
		{
			// The target must be stored before subscribing, because SetChainToTargetBattleObject
			// attaches the handlers through TargetBattleObject.
			TargetBattleObject = targetBattleObject;
			SetChainToTargetBattleObject(true);

			// The first camera is passed directly; later camera changes arrive through the
			// target's OnEventChangedCamera.
			OnEventChangeCamera(targetCamera);

			// The level background shows the icon of the character's element type.
			var characterData = Singleton<GameData>.Instance.GetCharacterData(TargetBattleObject.CharacterID);
			var elementalSprite = GameData.GetElementalIcon(GameData.GetElementType(characterData));
			m_levelBg.sprite = elementalSprite;

			// Every flag is reset so a reused HUD keeps nothing from a previous target; death and
			// viewport state are read from the target because those events may have fired before
			// subscribing.
			m_isActiveTargetMark = false;
			m_targetMarkCorrelationType = CorrelationType.Equivalent;
			m_isSummonState = false;
			m_isAutoMode = false;
			m_isTargetEnable = true;
			m_isTargetDeath = TargetBattleObject.IsDead;
			m_isTargetInsideViewport = TargetBattleObject.IsInsideViewport;

			// Both refreshes run only after all flags are set, so the first shown state matches
			// the target.
			RefreshActive();
			RefreshTargetMark();

            // The HUD tracks the head dummy, raised by hudHeightSpace, only when a
            // FollowTransformUI is on the same object.
            if (GetComponent<FollowTransformUI>() != null)
                GetComponent<FollowTransformUI>().SetFollowTarget(targetBattleObject.HeadDummy.gameObject, hudHeightSpace);
		}

		#endregion

		#region Apply Info

		public void SetLevel(int level)
		{
			m_level.text = level.ToString();
		}

		public void SetHpBar(int hp, int maxHp)
		{
			// A maximum of 0 or below shows an empty bar instead of dividing by zero. Example: hp
			// 30 of maxHp 120 gives 0.25; hp 150 of 120 gives 1.25, clamped to 1.
			var hpRatio = maxHp > 0 ? (float)hp / (float)maxHp : 0.0f;
			m_hpBar.fillAmount = Mathf.Clamp01(hpRatio);
		}

		public void SetAttackPointBar(int attackPoint, int maxAttackPoint)
		{
			// Same rule as SetHpBar: a non-positive maximum shows empty, and the fill is clamped
			// to 0..1.
			var attackPointRatio = maxAttackPoint  > 0 ? (float)attackPoint / (float)maxAttackPoint : 0.0f;
			m_attackPointBar.fillAmount = Mathf.Clamp01(attackPointRatio);
		}

		#endregion

		/// <summary>
		/// Only auto mode and summon changes affect this HUD; the other battle-state callbacks do
		/// nothing.
		/// </summary>
		public void OnHandleStateStartStageProcess(bool isActive) {}

		public void OnHandleStatePlayerTurnReady(bool isActive) {}

		public void OnHandleStateAutoBattleMode(bool isAuto)
		{
			m_isAutoMode = isAuto;
			RefreshTargetMark();
		}

		public void OnHandleStateTurnProcess(bool isActive) {}

		public void OnHandleStateSummonProcess(bool isActive)
		{
			m_isSummonState = isActive;
			RefreshTargetMark();
			// RefreshActive does not read the summon flag; it re-syncs the HUD with the other
			// visibility flags.
			RefreshActive();
		}

		public void OnHandleStateEndStage() {}

		public void OnHandleBattleResurrection() { }

		#region Events

		/// <summary>
		/// Each of these handlers updates one flag and then recomputes overall visibility.
		/// </summary>
		void OnEventTargetEnable()
		{
			m_isTargetEnable = true;
			RefreshActive();
		}

		void OnEvnetTargetDisable()
		{
			m_isTargetEnable = false;
			RefreshActive();
		}

		void OnEventTargetInsideViewport(bool isInside)
		{
			m_isTargetInsideViewport = isInside;
			RefreshActive();
		}

		void OnEventChangeCamera(Camera targetCamera)
		{
			m_battleLabelContainerUI.SetCamera(targetCamera);
		}

		void OnEventTargetStartDeath()
		{
			m_isTargetDeath = true;
			RefreshActive();
		}

		/// <summary>
		/// A new buff enters the buff list and also pops a label above the head; refreshes and
		/// removals only touch the list, keyed by buffHandle.
		/// </summary>
		void OnEventAddBuff(int buffHandle, BuffID buffID, int buffLevel, bool isPermanent, int remainTime)
		{
			m_buffContainerUI.AddBuff(buffHandle, buffID, buffLevel, isPermanent, remainTime);
			AddBuffLabel(buffID);
		}

		void OnEventRemoveBuff(int buffHandle)
		{
			m_buffContainerUI.RemoveBuff(buffHandle);
		}

		void OnEventRefreshBuff(int buffHandle, int remainTime)
		{
			m_buffContainerUI.RefreshBuff(buffHandle, remainTime);
		}

		/// <summary>
		/// Each buff execution repeats the label without changing the buff list.
		/// </summary>
		void OnEventBuffExecute(BuffID buffID)
		{
			AddBuffLabel(buffID);
		}

		void OnEventDamage(int damage)
		{
			// Labels spawn hudHeightSpace above the head dummy; this reads TargetBattleObject, so
			// it needs the target to still be set.
			var position = TargetBattleObject.HeadDummy.transform.position + Vector3.up * hudHeightSpace;
			m_battleLabelContainerUI.AddDamageLabel(damage, position);
		}

		void OnEventRecovery(int amount, bool isVamp)
		{
			var position = TargetBattleObject.HeadDummy.transform.position + Vector3.up * hudHeightSpace;
			m_battleLabelContainerUI.AddRecoveryLabel(amount, isVamp, position);
		}

		void OnEventBattleProcess(BattleProcessorEvent ev, int param)
		{
			// param is not used; only the event kind picks the label.
			var position = TargetBattleObject.HeadDummy.transform.position + Vector3.up * hudHeightSpace;
			m_battleLabelContainerUI.AddBattleEventLabel(ev, position);
		}

		void OnEventSkillCasting(SkillID skillId, ElementalType elementalType)
		{
			// Unlike the other labels, the casting label is anchored to this HUD's own transform
			// rather than to a head position.
			m_battleLabelContainerUI.AddSkillCastingLabel(skillId, elementalType, transform);
		}

		void OnEventSelectableStateForSkillTarget(bool isShow, CorrelationType type)
		{
			m_isActiveTargetMark = isShow;
			m_targetMarkCorrelationType = type;
			RefreshTargetMark();
		}

		void OnRevive()
		{
			// The death flag is cleared first, so RefreshActive can show the HUD again before the
			// revive label appears.
			m_isTargetDeath = false;

			RefreshActive();

			var position = TargetBattleObject.HeadDummy.transform.position + Vector3.up * hudHeightSpace;
			m_battleLabelContainerUI.AddReviveLabel(position);
		}

		void OnEventTargetRemoveObject()
		{
			// When the target is removed, the HUD destroys itself.
			DestroyUI();
		}

		#endregion

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Closes the child containers. If the target is still reachable, it drops every
			// subscription before clearing the reference, so the target stops calling into a
			// closed HUD.
			m_buffContainerUI.CloseUI();

			m_battleLabelContainerUI.CloseUI();

			if (TargetBattleObject != null)
			{
				SetChainToTargetBattleObject(false);
				TargetBattleObject = null;
			}
		}

		void SetChainToTargetBattleObject(bool isChain)
		{
			// true adds and false removes the same set of handlers. The two lists must match, or a
			// handler left attached keeps firing after close. TargetBattleObject must not be null
			// here.
			if (isChain)
			{
				TargetBattleObject.OnEventEnabled			+= OnEventTargetEnable;
				TargetBattleObject.OnEventDisabled			+= OnEvnetTargetDisable;
				TargetBattleObject.OnEventInsideViewport	+= OnEventTargetInsideViewport;
				TargetBattleObject.OnEventChangedCamera		+= OnEventChangeCamera;
				TargetBattleObject.OnEventStartDeath		+= OnEventTargetStartDeath;

				TargetBattleObject.OnEventDamage			+= OnEventDamage;
				TargetBattleObject.OnEventRecovery			+= OnEventRecovery;
				TargetBattleObject.OnEventBattleProcess		+= OnEventBattleProcess;
				TargetBattleObject.OnEventSkillCasting		+= OnEventSkillCasting;
				TargetBattleObject.OnEventSetSelectableStateForSkillTarget	+= OnEventSelectableStateForSkillTarget;
				TargetBattleObject.OnEventRevive			+= OnRevive;

				TargetBattleObject.Attribute.OnActionSetHp			+= SetHpBar;
				TargetBattleObject.Attribute.OnActionSetAttackPoint	+= SetAttackPointBar;

				TargetBattleObject.Status.OnActionAddBuff			+= OnEventAddBuff;
				TargetBattleObject.Status.OnActionRemoveBuff		+= OnEventRemoveBuff;
				TargetBattleObject.Status.OnActionRefreshBuff		+= OnEventRefreshBuff;
				TargetBattleObject.Status.OnActionEventBuffExecute	+= OnEventBuffExecute;

				TargetBattleObject.OnEventRemoveObject				+= OnEventTargetRemoveObject;
			}
			else
			{
				TargetBattleObject.OnEventEnabled			-= OnEventTargetEnable;
				TargetBattleObject.OnEventDisabled			-= OnEvnetTargetDisable;
				TargetBattleObject.OnEventInsideViewport	-= OnEventTargetInsideViewport;
				TargetBattleObject.OnEventChangedCamera		-= OnEventChangeCamera;
				TargetBattleObject.OnEventStartDeath		-= OnEventTargetStartDeath;
				
				TargetBattleObject.OnEventDamage			-= OnEventDamage;
				TargetBattleObject.OnEventRecovery			-= OnEventRecovery;
				TargetBattleObject.OnEventBattleProcess		-= OnEventBattleProcess;
				TargetBattleObject.OnEventSkillCasting		-= OnEventSkillCasting;
				TargetBattleObject.OnEventSetSelectableStateForSkillTarget	-= OnEventSelectableStateForSkillTarget;
				TargetBattleObject.OnEventRevive			-= OnRevive;

				TargetBattleObject.Attribute.OnActionSetHp			-= SetHpBar;
				TargetBattleObject.Attribute.OnActionSetAttackPoint	-= SetAttackPointBar;
				
				TargetBattleObject.Status.OnActionAddBuff			-= OnEventAddBuff;
				TargetBattleObject.Status.OnActionRemoveBuff		-= OnEventRemoveBuff;
				TargetBattleObject.Status.OnActionRefreshBuff		-= OnEventRefreshBuff;
				TargetBattleObject.Status.OnActionEventBuffExecute	-= OnEventBuffExecute;

				TargetBattleObject.OnEventRemoveObject				-= OnEventTargetRemoveObject;
			}
		}

		void RefreshActive()
		{
			// Skips a HUD that is already destroyed, for example when an event arrives after
			// removal; SetActive is called only when the state actually changes.
			if (IsDestroyed()) return;

			var isActive = (TargetBattleObject != null && m_isTargetEnable && !m_isTargetDeath && m_isTargetInsideViewport);
			if (isActive != IsActive())
			{
				SetActive(isActive);
			}
		}

		void RefreshTargetMark()
		{
			// The mark shows only while the target is selectable for a skill and neither summon
			// nor auto mode is on. Its sprite is looked up from the correlation type only when
			// shown.
			var isActive = (m_isActiveTargetMark && !m_isSummonState && !m_isAutoMode);
			m_targetMark.gameObject.SetActive(isActive);
			if (isActive)
			{
				m_targetMark.sprite = Singleton<GameData>.Instance.GetElementalCorrelationIcon(m_targetMarkCorrelationType);
			}
		}

		void AddBuffLabel(BuffID buffId)
		{
			var position = TargetBattleObject.HeadDummy.transform.position + Vector3.up * hudHeightSpace;
			m_battleLabelContainerUI.AddBuffLabel(buffId, position);
		}

        private BattleObjectComponent TargetBattleObject
        {
            get { return m_weakTargetBattleObject.Target; }
            set { m_weakTargetBattleObject.Target = value; }
        }
	}
}
