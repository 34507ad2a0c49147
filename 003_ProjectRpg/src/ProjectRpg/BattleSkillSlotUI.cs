/*
 * Displays one battle skill slot (icon, cooldown marker and count, selection mark, passive and
 * disabled marks) and reports pointer presses to its owner through two events. SetSkill,
 * SetPassiveSkill and SetBossSkill fill the slot and its data properties. ResetUI clears the slot
 * and sets SlotIndex to -1, which makes both pointer handlers do nothing. Only SetSkill can make a
 * slot selectable; passive and boss skills never are.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    public class BattleSkillSlotUI : BaseUI,
        IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private RawImage m_icon;
        [SerializeField] private Image m_coolingMarker;             // 쿨타임을 나타내는 마커
        [SerializeField] private Text m_coolTime;                   // 쿨타임
        [SerializeField] private Image m_selectMark;                // 선택을 나타내는 마커
        [SerializeField] private GameObject m_passiveMark;          // 패시브 스킬 마크
        [SerializeField] private GameObject m_disableMark;          // 사용할 수 없는 스킬 마크

        /// <summary>
        /// 스킬슬롯 인덱스
        /// </summary>
        public int SlotIndex { get; private set; }
        /// <summary>
        /// 세팅된 스킬의 식별번호
        /// </summary>
        public SkillID SkillID { get; private set; }
        /// <summary>
        /// 스킬 타입
        /// </summary>
        public SkillType SkillType { get; private set; }
        /// <summary>
        /// 스킬 쿨타임(최대 대기 쿨타임 수)
        /// </summary>
        public int CoolTime { get; private set; }
        /// <summary>
        /// 스킬 사용 가능 여부
        /// </summary>
        public bool IsSelectable { get; private set; }


        public event Action<int, SkillID, int, bool> OnEventPointerDown;
        public event Action<int, bool> OnEventPointerUp;


        public void ResetUI()
        {
            // data
            SlotIndex = -1;
            // SkillID and CoolTime keep their old values; the -1 slot index alone is what blocks
            // pointer events.
            SkillType = SkillType.None;
            IsSelectable = false;

            // view
            m_icon.texture = null;
            m_coolingMarker.gameObject.SetActive(true);
            m_coolingMarker.fillAmount = 1f;
            m_coolTime.text = string.Empty;
            SetSelect(false);
            SetActive(false);    // 비활성
        }

        // 일반 스킬 세팅
        public void SetSkill(int index, GameLogic.SkillStatus skillStatus, ElementalType elementalType)
        {
            SetActive(true);    // 활성

            SlotIndex = index;
            SkillID = skillStatus.Id;

            var skillData = Singleton<GameData>.Instance.GetSkillData(SkillID);
            // Without skill data the slot is treated as an active skill.
            SkillType = (skillData != null) ? skillData.SkillType : SkillType.ActiveSkill;

            IsSelectable = skillStatus.IsEnable;

            SetSkillIcon(SkillID, elementalType);
            m_passiveMark.SetActive(false);
            // The disabled mark shows only for a skill with no cooldown left that is still not
            // enabled. A skill still cooling shows the cooldown marker instead.
            m_disableMark.SetActive(skillStatus.RemainCoolTime == 0 && !skillStatus.IsEnable);
            SetCoolTime(skillStatus.CoolTime, skillStatus.RemainCoolTime);
        }

        // 패시브 스킬 세팅
        public void SetPassiveSkill(int index, SkillID skillID, ElementalType elementalType)
        {
            SetActive(true);    // 활성

            SlotIndex = index;
            SkillID = skillID;
            SkillType = SkillType.PassiveSkill;

            IsSelectable = false;

            SetSkillIcon(SkillID, elementalType);
            m_passiveMark.SetActive(true);
            m_disableMark.SetActive(false);
            
            // 쿨타임을 보여주지 않는다.
            m_coolingMarker.gameObject.SetActive(false);
            // This zero is the cooldown the tooltip receives for passive slots.
            CoolTime = 0;
        }

        // 보스 스킬 세팅
        public void SetBossSkill(int index, SkillData skillData, GameLogic.EnemySkillStatus skillStatus, ElementalType elementalType)
        {
            SetActive(true);    // 활성
            // Boss slots clear their own selection here, while player slots leave selection to the
            // caller.
            SetSelect(false);

            // 패시브 스킬일 경우
            if (skillData.SkillType == SkillType.PassiveSkill)
            {
                // Passive boss skills use the passive layout, so the enemy status is not read for
                // them.
                SetPassiveSkill(index, skillData.Id,elementalType);
                return;
            }

            SlotIndex = index;
            SkillID = skillData.Id;
            SkillType = skillData.SkillType;

            IsSelectable = false;

            SetSkillIcon(SkillID, elementalType);
            m_passiveMark.SetActive(false);
            m_disableMark.SetActive(skillStatus.RemainCoolTime == 0 && !skillStatus.IsEnable);
            SetCoolTime(skillStatus.CoolTime, skillStatus.RemainCoolTime);
        }

        // 스킬 아이콘 표시
        private void SetSkillIcon(SkillID skillID, ElementalType elementalType)
        {
            m_icon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillID, elementalType);
        }

        // 스킬의 쿨타임을 표시
        private void SetCoolTime(int coolTime, int remainCoolTime)
        {
            CoolTime = coolTime;
            // With no cooldown left the marker is hidden and the count text keeps its previous
            // value.
            m_coolingMarker.gameObject.SetActive(remainCoolTime > 0);

            if (remainCoolTime > 0)
            {
                float markerValue = 0f;
                var fillDivider = Mathf.Max(1, remainCoolTime - 1);
                if (remainCoolTime == 0)
                {
                    markerValue = 0f;
                }
                else if (fillDivider == remainCoolTime)
                {
                    markerValue = 1f;
                }
                else
                {
                    markerValue = Mathf.Clamp01((float)remainCoolTime / fillDivider);
                }

                m_coolingMarker.fillAmount = markerValue;
                m_coolTime.text = remainCoolTime.ToString();
            }
        }

        public void SetSelect(bool isSelect)
        {
            m_selectMark.gameObject.SetActive(isSelect);
        }

        #region UnityEngine_EventSystems.PointerEvent implement
        /// <summary>
        /// 터치 누름
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // A reset slot (index -1) sends nothing.
            if (SlotIndex < 0) { return; }

            // 설명창 보여 주기
            if (OnEventPointerDown != null)
                OnEventPointerDown(SlotIndex, SkillID, CoolTime, IsSelectable);
        }

        /// <summary>
        /// 터치업 함
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (SlotIndex < 0) { return; }

            // 설명창 숨기기
            if (OnEventPointerUp != null)
                OnEventPointerUp(SlotIndex, IsSelectable);
        }
        #endregion
    }
}
