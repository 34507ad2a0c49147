/*
 * One training slot, shown as locked, empty, or holding a hero. SetUI stores the hero and slot
 * info through weak references, redraws, and can play a short level effect. Refresh starts a
 * coroutine that keeps updating the exp gauge from TrainingSlotInfo until the training time runs
 * out, then fills the gauge and shows the level-up mark unless the hero is at max level. The
 * isEmpty, isLock and isMaxLv properties read which marker is active, so they reflect the last
 * SetEmpty, SetLock, Refresh or GainExp.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class TrainingCenterHeroSlotUI : CharacterBaseSlotUI
	{
		[SerializeField] GameObject m_representationMark;
		[SerializeField] GameObject m_emptyMark;
		[SerializeField] GameObject m_lockMark;
		[SerializeField] GameObject m_slot;
		[SerializeField] Image		m_expGauge;

		[SerializeField] GameObject m_lvUpMark;
		[SerializeField] GameObject m_lvEffect;

		DateTime m_ramainFullExpTime;
		/// <summary>
		/// Handle to the running gauge coroutine, kept so ResetUI, OnWillBeClosed and a restart can
		/// stop it.
		/// </summary>
		Coroutine m_expGainCoroutine;
		readonly WeakReference<GameCharacterInfo> m_weakCharacterInfo = new WeakReference<GameCharacterInfo>(null);
		readonly WeakReference<TrainingSlotInfo>  m_weakTrainingSlotInfo = new WeakReference<TrainingSlotInfo>(null);

		public long UID {
			get {
				if (CharacterInfo == null || false == CharacterInfo.IsValid) {
					return 0;
				}

				return CharacterInfo.UID;
			}
		}

		public bool isEmpty
		{
			get {
				return m_emptyMark.activeSelf;
			}
		}

		public bool isLock
		{
			get {
				return m_lockMark.activeSelf;
			}
		}

		/// <summary>
		/// True while the level-up mark is shown, which only GainExp turns on.
		/// </summary>
		public bool isMaxLv
		{
			get {
				return m_lvUpMark.activeSelf;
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

		public TrainingSlotInfo TrainingSlotInfo
		{
			get {
				return m_weakTrainingSlotInfo.Target;
			}
			private set {
				m_weakTrainingSlotInfo.Target = value;
			}
		}

		public int SlotIdx { get; private set; }

		public event Action<int> OnActionClickSlot;

		public void SetSlotIdx(int slotIdx)
		{
			SlotIdx = slotIdx;
		}

		public override void ResetUI()
		{
			base.ResetUI ();

			CharacterInfo = null;
			TrainingSlotInfo = null;

			m_representationMark.SetActive (false);
			m_emptyMark.SetActive (false);
			m_lockMark.SetActive (false);
			m_slot.SetActive (false);

			if (m_lvEffect != null) {
				m_lvEffect.SetActive (false);
			}

			// SetLock and SetEmpty both go through this method, so locked and empty slots have no
			// click handler.
			OnActionClickSlot = null;

			if (m_expGainCoroutine != null) {
				StopCoroutine (m_expGainCoroutine);
				m_expGainCoroutine = null;
			}
		}

		public void SetUI(GameCharacterInfo characterInfo, TrainingSlotInfo slotInfo, Action<int> onSelectSlot, bool isRecvExp = false)
		{
			CharacterInfo = characterInfo;
            TrainingSlotInfo = slotInfo;
			// Captured before Refresh, which hides the level-up mark. If the mark was showing and
			// isRecvExp is set, the level effect plays for 2 seconds.
			var tempMaxLv = isMaxLv;
			Refresh ();

			if (isRecvExp && tempMaxLv) {
				if (m_lvEffect != null) {
					m_lvEffect.SetActive (true);

					StartCoroutine (CoroutineUtil.DelayStart (2f, () => {
						m_lvEffect.SetActive(false);
					}));
				}
			}

			// Assigned after Refresh because Refresh can call ResetUI, which clears the handler.
			OnActionClickSlot = onSelectSlot;
		}

		public void SetLock()
		{
			ResetUI ();

			m_emptyMark.SetActive (false);
			m_slot.SetActive (false);
			m_lockMark.SetActive (true);
			// ResetUI does not touch the level-up mark, so it is hidden here explicitly; SetEmpty
			// does the same.
			m_lvUpMark.SetActive (false);
		}

		public void SetEmpty()
		{
			ResetUI ();

			m_emptyMark.SetActive (true);
			m_slot.SetActive (false);
			m_lockMark.SetActive (false);
			m_lvUpMark.SetActive (false);
		}

		public void Refresh()
		{
			if (CharacterInfo == null) {
				ResetUI ();
				return;
			}

			var charInfo = Singleton<GameData>.Instance.GetCharacterData (CharacterInfo.CharacterID);
			if (charInfo == null) {
				DalnoTix.LogError ("not found character data : " + CharacterInfo.CharacterID);
				return;
			}

			SetCharacterInfo (charInfo, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken);

			// Sets the gauge from stored exp; the coroutine started below then overwrites it from
			// the slot info.
			m_expGauge.fillAmount = (float)CharacterInfo.Exp / Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel (CharacterInfo.Level, CharacterInfo.Rank);
			m_representationMark.SetActive (Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID == CharacterInfo.UID);

			m_slot.SetActive (true);
			m_emptyMark.SetActive (false);
			m_lockMark.SetActive (false);
			m_lvUpMark.SetActive (false);

			StartGainExpCoroutine ();
		}

		public void OnClickSlot()
		{
			if (OnActionClickSlot != null) {
				OnActionClickSlot (SlotIdx);
			}
		}

		public void OnClickLockBtn()
		{
			// The lock button only opens an alert dialog.
			UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertTrainingSlotTap));
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed ();

			if (m_expGainCoroutine != null) {
				StopCoroutine (m_expGainCoroutine);
				m_expGainCoroutine = null;
			}

			if (m_lvEffect != null) {
				m_lvEffect.SetActive (false);
			}
		}

		IEnumerator GainExp()
		{
			// Loops while training time remains. Once it reaches zero, the gauge shows full and
			// the level-up mark appears unless the hero is at max level.
			while (TrainingSlotInfo.MaxExpRemainTime > TimeSpan.Zero) {
                m_expGauge.fillAmount = TrainingSlotInfo.GetExpRate();
				yield return 5f;
			}

			m_expGauge.fillAmount = 1;
			m_lvUpMark.SetActive (!m_weakCharacterInfo.Target.IsMaxLevel);
            yield return null;
		}

		void StartGainExpCoroutine()
		{
			// Any previous gauge coroutine is stopped first. Without slot info no new one starts
			// and the gauge keeps the value set by Refresh.
			if (m_expGainCoroutine != null) {
				StopCoroutine (m_expGainCoroutine);
			}

            if (null == TrainingSlotInfo) {
                return;
            }

            m_expGainCoroutine = StartCoroutine (GainExp());
		}
	}
}
