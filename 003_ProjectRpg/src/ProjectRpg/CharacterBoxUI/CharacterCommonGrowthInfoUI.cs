/*
 * Shows a character's level, HP, attack and defence twice: once for a current growth state and
 * once for a preview "next" state, so the two can be compared. Every SetTargetInfo overload ends
 * in the nine-argument form, which stores all values and redraws both halves. The SetNext methods
 * change only the preview values and redraw only the next half. Each half adds the bonus from the
 * target character's equipped items to the attributes computed for its own data, rank, level and
 * strengthen level. With no target, both halves show "0".
 */
using GameLogic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    internal class CharacterCommonGrowthInfoUI : BaseUI
    {
        #region [ Member methods and variables ]

        [SerializeField]
        private Text m_curLevelText;

        [SerializeField]
        private Text m_curHpText;

        [SerializeField]
        private Text m_curAtkText;

        [SerializeField]
        private Text m_curDefText;

        [SerializeField]
        private Text m_nextLevelText;

        [SerializeField]
        private Text m_nextHpText;

        [SerializeField]
        private Text m_nextAtkText;

        [SerializeField]
        private Text m_nextDefText;

        /// <summary>
        /// Inputs for the current half; only RefreshCurInfoUI reads them, and they keep their
        /// stored values until the next SetTargetInfo or Reset.
        /// </summary>
        private CharacterData m_curData;

        private int m_curRank;

        private int m_curLevel;

        private int m_curStrengthenLevel;

        /// <summary>
        /// Inputs for the preview half; the SetNext methods may change its rank and levels, but its
        /// data changes only through SetTargetInfo or Reset.
        /// </summary>
        private CharacterData m_nextData;

        private int m_nextRank;

        private int m_nextLevel;

        private int m_nextStrengthenLevel;

        private readonly WeakReference<GameCharacterInfo> m_weakTargetInfo = new WeakReference<GameCharacterInfo>(null);

        /// <summary>
        /// Gate for both refresh methods: while this reads null, every text shows "0" whatever
        /// ranks and levels are stored.
        /// </summary>
        private GameCharacterInfo TargetInfo
        {
            get { return this.m_weakTargetInfo.Target; }
            set { this.m_weakTargetInfo.Target = value; }
        }

        /// <summary>
        /// Clears the target and every input, then redraws, so both halves fall into the "0"
        /// branch.
        /// </summary>
        public void Reset()
        {
            this.TargetInfo = null;
            this.m_curData = null;
            this.m_curRank = 0;
            this.m_curLevel = 0;
            this.m_curStrengthenLevel = 0;
            this.m_nextData = null;
            this.m_nextRank = 0;
            this.m_nextLevel = 0;
            this.m_nextStrengthenLevel = 0;
            this.RefreshCurInfoUI();
            this.RefreshNextInfoUI();
        }

        /// <summary>
        /// Current values are read from targetInfo itself, so targetInfo must not be null here;
        /// when only the rank is given, the preview defaults to level 1 and strengthen level 0.
        /// </summary>
        public void SetTargetInfo(GameCharacterInfo targetInfo, int nextRank, int nextLevel = 1, int nextStrengthenLevel = 0)
        {
            this.SetTargetInfo(targetInfo,
                targetInfo.Rank, targetInfo.Level, targetInfo.StrengthenLevel,
                nextRank, nextLevel, nextStrengthenLevel);
        }

        /// <summary>
        /// Uses the target's own CharacterData for both halves, so only the numbers differ between
        /// them; targetInfo must not be null.
        /// </summary>
        public void SetTargetInfo(GameCharacterInfo targetInfo,
            int curRank, int curLevel, int curStrengthenLevel,
            int nextRank, int nextLevel, int nextStrengthenLevel)
        {
            this.SetTargetInfo(targetInfo,
                targetInfo.CharacterData, curRank, curLevel, curStrengthenLevel,
                targetInfo.CharacterData, nextRank, nextLevel, nextStrengthenLevel);
        }

        /// <summary>
        /// The only overload that stores state; a null targetInfo is accepted and makes both halves
        /// show zeros.
        /// </summary>
        public void SetTargetInfo(GameCharacterInfo targetInfo,
            CharacterData curData, int curRank, int curLevel, int curStrengthenLevel,
            CharacterData nextData, int nextRank, int nextLevel, int nextStrengthenLevel)
        {
            this.TargetInfo = targetInfo;
            this.m_curData = curData;
            this.m_curRank = curRank;
            this.m_curLevel = curLevel;
            this.m_curStrengthenLevel = curStrengthenLevel;
            this.m_nextData = nextData;
            this.m_nextRank = nextRank;
            this.m_nextLevel = nextLevel;
            this.m_nextStrengthenLevel = nextStrengthenLevel;
            this.RefreshCurInfoUI();
            this.RefreshNextInfoUI();
        }

        /// <summary>
        /// Changes only the preview, and the current half keeps its last drawn values; without an
        /// earlier SetTargetInfo the preview still shows zeros.
        /// </summary>
        public void SetNextStrengthenLevel(int strengthenLevel)
        {
            this.m_nextStrengthenLevel = strengthenLevel;
            this.RefreshNextInfoUI();
        }

        public void SetNextLevel(int level)
        {
            this.m_nextLevel = level;
            this.RefreshNextInfoUI();
        }

        /// <summary>
        /// Replaces all three preview numbers at once but keeps the preview data set by
        /// SetTargetInfo.
        /// </summary>
        public void SetNextInfo(int nextRank, int nextLevel, int nextStrengthenLevel)
        {
            this.m_nextRank = nextRank;
            this.m_nextLevel = nextLevel;
            this.m_nextStrengthenLevel = nextStrengthenLevel;
            this.RefreshNextInfoUI();
        }

        private void RefreshCurInfoUI()
        {
            if (this.TargetInfo != null)
            {
                // The equipment bonus is computed from these attributes, so it is recalculated for
                // each half; the next half uses the same equipped items with the preview
                // attributes.
                var curAttr = CharacterAttributeCalculator.CalcCharacterAttribute(this.m_curData, this.m_curRank, this.m_curLevel, this.m_curStrengthenLevel);
                var equipAttr = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(curAttr, this.TargetInfo.GetCharacterEquipmentDatas());
                // If the values carry fractions, each part is truncated before the sum: 10.7 HP
                // plus a 3.6 bonus shows 13, not 14.
                var hp = (int)curAttr.MaxHp + (int)equipAttr.MaxHp;
                var atk = (int)curAttr.Atk + (int)equipAttr.Atk;
                var def = (int)curAttr.Def + (int)equipAttr.Def;

                // Each text field is optional; an unassigned field is skipped without error.
                if (this.m_curLevelText != null)
                {
                    // The level shown is the stored input, not a computed value.
                    this.m_curLevelText.text = this.m_curLevel.ToString();
                }

                if (this.m_curHpText != null)
                {
                    this.m_curHpText.text = hp.ToString();
                }

                if (this.m_curAtkText != null)
                {
                    this.m_curAtkText.text = atk.ToString();
                }

                if (this.m_curDefText != null)
                {
                    this.m_curDefText.text = def.ToString();
                }
            }
            else
            {
                if (this.m_curLevelText != null)
                {
                    this.m_curLevelText.text = "0";
                }

                if (this.m_curHpText != null)
                {
                    this.m_curHpText.text = "0";
                }

                if (this.m_curAtkText != null)
                {
                    this.m_curAtkText.text = "0";
                }

                if (this.m_curDefText != null)
                {
                    this.m_curDefText.text = "0";
                }
            }
        }

        private void RefreshNextInfoUI()
        {
            if (this.TargetInfo != null)
            {
                // Mirrors RefreshCurInfoUI with the next inputs and the same per-part truncation.
                var nextAttr = CharacterAttributeCalculator.CalcCharacterAttribute(this.m_nextData, this.m_nextRank, this.m_nextLevel, this.m_nextStrengthenLevel);
                var nextEquipAttr = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(nextAttr, this.TargetInfo.GetCharacterEquipmentDatas());
                var hp = (int)nextAttr.MaxHp + (int)nextEquipAttr.MaxHp;
                var atk = (int)nextAttr.Atk + (int)nextEquipAttr.Atk;
                var def = (int)nextAttr.Def + (int)nextEquipAttr.Def;

                if (this.m_nextLevelText != null)
                {
                    this.m_nextLevelText.text = this.m_nextLevel.ToString();
                }

                if (this.m_nextHpText != null)
                {
                    this.m_nextHpText.text = hp.ToString();
                }

                if (this.m_nextAtkText != null)
                {
                    this.m_nextAtkText.text = atk.ToString();
                }

                if (this.m_nextDefText != null)
                {
                    this.m_nextDefText.text = def.ToString();
                }
            }
            else
            {
                if (this.m_nextLevelText != null)
                {
                    this.m_nextLevelText.text = "0";
                }

                if (this.m_nextHpText != null)
                {
                    this.m_nextHpText.text = "0";
                }

                if (this.m_nextAtkText != null)
                {
                    this.m_nextAtkText.text = "0";
                }

                if (this.m_nextDefText != null)
                {
                    this.m_nextDefText.text = "0";
                }
            }
        }

        #endregion
    }
}
