/*
 * One hero row in the training center list. It holds the hero through a weak reference, draws its
 * portrait, stats, representative mark, exp gauge and tooltip, and forwards clicks to
 * OnActionClickSlot. In training mode, max-level heroes are dimmed and their clicks are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class TrainingCenterHeroListItemUI : CharacterBaseSlotUI
	{
		[SerializeField] GameObject m_representationMark;
		[SerializeField] GameObject m_darkLayer;
		[SerializeField] GameObject m_selectMark;
		[SerializeField] Image		m_expGauge;

		bool m_isTraining = true;
		/// <summary>
		/// The row does not keep the character alive. Once the target is gone, CharacterInfo
		/// returns null and Refresh resets the row.
		/// </summary>
		readonly WeakReference<GameCharacterInfo> m_weakCharacterInfo = new WeakReference<GameCharacterInfo>(null);

		public long UID {
			get {
				// Returns 0 when there is no character or it is not valid.
				if (CharacterInfo == null || false == CharacterInfo.IsValid) {
					return 0;
				}

				return CharacterInfo.UID;
			}
		}

		public GameCharacterInfo CharacterInfo
		{
			get {
				return m_weakCharacterInfo.Target;
			}
			private set {
				m_weakCharacterInfo.Target = value;
			}
		}

		public event Action<GameCharacterInfo> OnActionClickSlot;

		public override void ResetUI()
		{
			base.ResetUI ();

			CharacterInfo = null;

			m_representationMark.SetActive (false);
			m_darkLayer.SetActive (false);
			m_selectMark.SetActive (false);

			TooltipUtil.SetTooltip (gameObject, null, 0, 0, 0, false, null);
		}

		public void OpenUI(GameCharacterInfo characterInfo, bool isTrainingSlot = true)
		{
			CharacterInfo = characterInfo;
			m_isTraining = isTrainingSlot;
			Refresh ();

			// Subscribers are cleared on every open, so callers must subscribe after OpenUI, as
			// SetItemData does.
			OnActionClickSlot = null;
		}

		public void Refresh()
		{
			if (CharacterInfo == null) {
				ResetUI ();
				return;
			}

			var charInfo = Singleton<GameData>.Instance.GetCharacterData (CharacterInfo.CharacterID);
			// If the table has no entry for the character, the error is logged and the row keeps
			// its previous visuals.
			if (charInfo == null) {
				DalnoTix.LogError ("not found character data : " + CharacterInfo.CharacterID);
				return;
			}

			SetCharacterInfo (charInfo, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken);

			m_representationMark.SetActive (Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID == CharacterInfo.UID);
			// The dark layer appears only for a max-level hero in training mode.
			m_darkLayer.SetActive (CharacterInfo.IsMaxLevel && m_isTraining);
			// Selection is cleared on every refresh; the list re-applies it through Select.
			m_selectMark.SetActive (false);

			SetExpUI ();

			TooltipUtil.SetTooltip (gameObject, CharacterInfo.CharacterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken, CharacterInfo.GetCharacterEquipmentDatas ());
		}

		public void Select(bool isSelect)
		{
			m_selectMark.SetActive (isSelect);
		}

		public void UpdateExpUI()
		{
			// Requires CharacterInfo to be set, because it is dereferenced directly here.
			SetLevel (CharacterInfo.Level);
			SetExpUI ();
		}

		public void OnClickSlot()
		{
			// In training mode, clicks on a max-level hero are dropped.
			if (m_isTraining && CharacterInfo.IsMaxLevel) {
				return;
			}

			if (OnActionClickSlot != null) {
				OnActionClickSlot (CharacterInfo);
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed ();
			OnActionClickSlot = null;
		}

		void SetExpUI()
		{
			var needExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel (CharacterInfo.Level, CharacterInfo.Rank);
			// For example, 150 exp against 300 needed gives 0.5. A need of 0 gives 0, and values
			// above 1 are clamped to a full gauge.
			float rate = needExp > 0 ? (float)CharacterInfo.Exp / needExp : 0;
			m_expGauge.fillAmount = Mathf.Clamp01 (rate);
		}
	}
}
