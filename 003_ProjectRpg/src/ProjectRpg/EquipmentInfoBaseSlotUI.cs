/*
 * Displays an equipment slot: icon, rarity-colored frame, set item mark, rank icon and strengthen
 * level. SetEquipmentInfo stores the equipment in Data first, since the set mark reads it, then
 * refreshes each widget. Null data goes through ResetUI, as Initialize does, and ResetUI hides or
 * clears every widget. Both paths end with SetTooltip, an empty virtual hook that subclasses can
 * override to react after Data changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class EquipmentInfoBaseSlotUI : BaseUI
	{
		[SerializeField]
		private RawImage m_icon;

		[SerializeField]
		private Image m_frameImage;

		[SerializeField]
		private Image m_setItemMark;

		[SerializeField]
		private RankIconUI m_rankIconUI;

		[SerializeField]
		private Text m_strengthenLevelText;

		[SerializeField]
		private GameObject m_fullStrengthenEffectObject;

		public EquipmentData Data { get; private set; }

		public override void Initialize()
		{
			base.Initialize();

			// Starts every slot in the empty state, so nothing shows before data is assigned.
			ResetUI();
		}

		public virtual void ResetUI()
		{
			Data = null;

			// The icon and frame must be assigned because they are used without a null check; the
			// other widgets are optional.
			m_icon.texture = null;
			m_icon.gameObject.SetActive(false);

			m_frameImage.gameObject.SetActive(false);

			if (m_setItemMark != null)
			{
				m_setItemMark.gameObject.SetActive(false);
			}

			if (m_rankIconUI != null)
			{
				m_rankIconUI.ResetUI();
			}

			if (m_strengthenLevelText != null)
			{
				m_strengthenLevelText.text = string.Empty;
			}

			if (m_fullStrengthenEffectObject != null)
			{
				m_fullStrengthenEffectObject.SetActive(false);
			}

			SetTooltip();
		}

		public void SetEquipmentInfo(EquipmentData equipmentData, int rank, RarityType rarity, int strengthenLv, GameCharacterInfo ownerCharacterInfo = null)
		{
			if (equipmentData == null)
			{
				ResetUI();
				return;
			}

			Data = equipmentData;

			m_icon.gameObject.SetActive(true);
			m_icon.texture = Singleton<GameData>.Instance.GetEquipmentIcon(Data);

			m_frameImage.gameObject.SetActive(true);
			// The frame color depends only on rarity; the rank goes to the rank icon separately.
			m_frameImage.color = GameConstant.EquipmentSlotRarityColor.GetColor(rarity);
			RefreshSetItemMark(ownerCharacterInfo);

			if (m_rankIconUI != null)
			{
				m_rankIconUI.RefreshEquipRank(rank);
			}

			SetStrengthenText(strengthenLv);
			SetTooltip();
		}

		public virtual void SetEquipmentInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerCharacterInfo = null)
		{
			// Forwards the EquipmentInfo fields; equipmentInfo itself must not be null, because
			// its members are read here.
			SetEquipmentInfo(equipmentInfo.Data, equipmentInfo.Rank, equipmentInfo.Rarity, equipmentInfo.StrengthenLevel, ownerCharacterInfo);
		}

		public virtual void RefreshSetItemMark(GameCharacterInfo ownerCharacterInfo = null)
		{
			if (m_setItemMark != null)
			{
				// The mark shows for any equipment in a set. The "on" icon is used only when the
				// owner is given, has this piece equipped and has the set effect active; otherwise
				// the plain set icon is used.
				if (Data != null && Data.SetItemID != SetItemID.None)
				{
					m_setItemMark.gameObject.SetActive(true);

					if (ownerCharacterInfo != null && 
						ownerCharacterInfo.IsEquipped(Data) && 
						ownerCharacterInfo.IsActiveSetEffect(Data.SetItemID))
					{
						m_setItemMark.sprite = Singleton<GameData>.Instance.GetSetItemOnIcon(Data.SetItemID);
					}
					else
					{
						m_setItemMark.sprite = Singleton<GameData>.Instance.GetSetItemIcon(Data.SetItemID);
					}
				}
				else
				{
					m_setItemMark.gameObject.SetActive(false);
				}
			}
		}

		protected virtual void SetTooltip()
		{
		}

		private void SetStrengthenText(int strengthenLv)
		{
			if (m_strengthenLevelText != null)
			{
				m_strengthenLevelText.color = GameConstant.EquipmentStrengthenColor.GetColor();
				m_strengthenLevelText.text = strengthenLv > 0 ? string.Format("+{0}", strengthenLv) : string.Empty;
			}

			if (m_fullStrengthenEffectObject != null)
			{
				// Strengthen 15 or higher turns on the full strengthen effect: 15 shows +15 with
				// the effect, 14 shows +14 without it, and 0 shows no text.
				m_fullStrengthenEffectObject.SetActive(strengthenLv >= 15);
			}
		}
	}
}
