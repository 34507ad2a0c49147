/*
 * Keeps one slot per equip type for a character's worn gear, indexing the slots by type during
 * Initialize. SetupUI fills every slot from the character, or resets them all when there is none.
 * The server response handlers update only the slot for the affected type, and only when the
 * response concerns the shown character. Equip and unequip also refresh set markers on every slot.
 * Slot clicks are forwarded to listeners through OnActionClickEquipmentSlot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
	/// <summary>
	/// 보유 장비 슬롯 그룹
	/// </summary>
	public class CharacterEquipmentSlotGroupUI : BaseUI
	{
		#region Inspector serialize variables
		[SerializeField]
		private CharacterEquipmentSlotUI[] m_equipmentSlotUIs;
		#endregion

		#region member
		private readonly Dictionary<EquipType, CharacterEquipmentSlotUI> m_equipSlotDictionary =
			new Dictionary<EquipType, CharacterEquipmentSlotUI>();

		private GameCharacterInfo m_characterInfo;
		#endregion

		public event System.Action<EquipType, EquipmentInfo> OnActionClickEquipmentSlot;

		public override void Initialize()
		{
			base.Initialize();

			foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
			{
				slotUI.Initialize();
				// Dictionary.Add throws if two slots in the array share an EquipType.
				m_equipSlotDictionary.Add(slotUI.EquipType, slotUI);
			}
		}

		public void SetupUI(GameCharacterInfo characterInfo)
		{
			m_characterInfo = characterInfo;

			if (m_characterInfo != null)
			{
				foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
				{
					slotUI.SetEquipmentInfo(m_characterInfo.GetEquipmentInfo(slotUI.EquipType), m_characterInfo);
				}
			}
			else
			{
				foreach (CharacterEquipmentSlotUI characterEquipmentSlotUI in m_equipmentSlotUIs)
				{
					characterEquipmentSlotUI.ResetUI();
				}
			}
		}

		/// <summary>
		/// 서버에서 장비 장착 응답을 받은 경우
		/// </summary>
		/// <param name="characterUid"></param>
		/// <param name="equipmentInfo"></param>
		public void OnEquipItem(long characterUid, EquipmentInfo equipmentInfo)
		{
			// Responses for another character, or arriving before SetupUI has set a character, are
			// ignored.
			if(m_characterInfo == null || m_characterInfo.UID != characterUid || equipmentInfo == null)
			{
				return;
			}

			// do equip
			CharacterEquipmentSlotUI slotUI = GetEquipmentSlotUI(equipmentInfo.Type);
			if (slotUI != null)
			{
				slotUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);
			}

			// refresh all set item mark
			foreach (CharacterEquipmentSlotUI characterEquipmentSlotUI in m_equipmentSlotUIs)
			{
				// One piece changing can switch a set effect on or off for the other slots, so
				// every slot's marker is recomputed.
				characterEquipmentSlotUI.RefreshSetItemMark(m_characterInfo);
			}

			// play set active effect
			if (equipmentInfo.IsSetItem && m_characterInfo.IsActiveSetEffect(equipmentInfo.Data.SetItemID))
			{
				int equippedSetItemCount = m_characterInfo.GetSetEquippedCount(equipmentInfo.Data.SetItemID);
				SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(equipmentInfo.Data.SetItemID);

				// Plays only when the equipped count is a positive multiple of
				// RequirePieceNumber1: with a requirement of 2, counts 2 and 4 play but 3 does
				// not. The greater-than-zero check also keeps the modulo away from zero.
				if (setItemData.RequirePieceNumber1 > 0 &&
					equippedSetItemCount >= setItemData.RequirePieceNumber1 &&
					equippedSetItemCount % setItemData.RequirePieceNumber1 == 0)
				{
					foreach (CharacterEquipmentSlotUI characterEquipmentSlotUI in m_equipmentSlotUIs)
					{
						// Every slot holding a piece of the same set plays the effect, not just
						// the slot that was changed.
						if(characterEquipmentSlotUI.Data != null && characterEquipmentSlotUI.Data.SetItemID == equipmentInfo.Data.SetItemID)
						{
							characterEquipmentSlotUI.PlaySetActiveEffect(equipmentInfo.Data.SetItemID);
						}
					}
				}
			}
		}

		/// <summary>
		/// 서버에서 장비 탈착 응답을 받은 경우
		/// </summary>
		/// <param name="characterUid"></param>
		/// <param name="equipType"></param>
		public void OnUnequipItem(long characterUid, EquipType equipType)
		{
			// Unlike equip, no equipment info is needed here, only the emptied type.
			if (m_characterInfo == null || m_characterInfo.UID != characterUid)
			{
				return;
			}

			// reset slot
			CharacterEquipmentSlotUI slotUI = GetEquipmentSlotUI(equipType);
			if (slotUI != null)
			{
				slotUI.ResetUI();
			}

			// refresh all set item mark
			foreach (CharacterEquipmentSlotUI characterEquipmentSlotUI in m_equipmentSlotUIs)
			{
				characterEquipmentSlotUI.RefreshSetItemMark(m_characterInfo);
			}
		}

		/// <summary>
		/// 서버에서 장비 강화 응답
		/// </summary>
		/// <param name="equipmentInfo"></param>
		public void OnEquipmentStrengthen(EquipmentInfo equipmentInfo )
		{
			if (m_characterInfo == null || equipmentInfo == null)
			{
				return;
			}

			// 장착중이지 않은 경우 
			if(m_characterInfo.IsEquipped(equipmentInfo) == false)
			{
				// Strengthening gear this character does not wear leaves the slots untouched.
				return;
			}

			// 장착 중일 때만
			CharacterEquipmentSlotUI slotUI = GetEquipmentSlotUI(equipmentInfo.Type);
			if(slotUI != null)
			{
				slotUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);
			}
		}

		/// <summary>
		/// 장비 착용 표시 마크를 연다
		/// </summary>
		/// <param name="equipType"></param>
		public void EnableEquipTargetMark(EquipType equipType)
		{
			foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
			{
				// Exactly the slots matching the given type get the mark; all others are switched
				// off.
				slotUI.EnableEquipTargetMark(slotUI.EquipType == equipType);
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_equipSlotDictionary.Clear();

			foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
			{
				slotUI.CloseUI();
			}

			m_characterInfo = null;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();


			foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
			{
				slotUI.OnActionClickSlot += OnEventEquipmentSlotUI;
			}
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			foreach (CharacterEquipmentSlotUI slotUI in m_equipmentSlotUIs)
			{
				slotUI.OnActionClickSlot -= OnEventEquipmentSlotUI;
			}
		}


		private void OnEventEquipmentSlotUI(EquipType equipType, EquipmentInfo equipmentInfo)
		{
			// With no subscriber, a slot click is dropped.
			if(OnActionClickEquipmentSlot != null)
			{
				OnActionClickEquipmentSlot(equipType, equipmentInfo);
			}
		}

		/// <summary>
		/// 슬롯 가져옴
		/// </summary>
		/// <param name="equipType"></param>
		/// <returns></returns>
		private CharacterEquipmentSlotUI GetEquipmentSlotUI(EquipType equipType)
		{
			CharacterEquipmentSlotUI uiObject;
			if (m_equipSlotDictionary.TryGetValue(equipType, out uiObject))
			{
				return uiObject;
			}

			return null;
		}
	}
}
