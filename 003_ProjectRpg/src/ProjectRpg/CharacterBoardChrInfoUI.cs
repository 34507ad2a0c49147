/*
 * Popup showing a character from a character board packet: the owner's level, nickname, arena
 * grade and recommend count, plus the character's rank, level, stats, equipment and skills. SetUp
 * copies the packet values, wraps the packet's character data in a new GameCharacterInfo and calls
 * Refresh. Refresh passes work to the stat, equipment and skill refreshers, and each one blanks
 * its widgets when no character is held. OnClickRecommend sends a recommend request for the stored
 * ContentUid. The response event, subscribed only while chained, rewrites the recommend count.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
    public class CharacterBoardChrInfoUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_userLv;
        [SerializeField]
        private Text m_userName;
        [SerializeField]
        private RawImage m_userArenaImage;
        [SerializeField]
        private Image m_frame;
        [SerializeField]
        private RawImage m_chricon;
        [SerializeField]
        private Text m_recommendNum;
        [SerializeField]
        private Image m_elementalTypeImage;
        [SerializeField]
        private Text m_nameText;
        [SerializeField]
        private RankIconUI m_rankIconUI;
        [SerializeField]
        private Text m_strengthenLevelText;
        [SerializeField]
        private Text m_levelText;
        [SerializeField]
        private Text m_attrTypeText;

        // Character Stat Details
        [SerializeField]
        private Text m_hpText;
        [SerializeField]
        private Text m_hpAddText;
        [SerializeField]
        private Text m_atkText;
        [SerializeField]
        private Text m_atkAddText;
        [SerializeField]
        private Text m_defText;
        [SerializeField]
        private Text m_defAddText;
        [SerializeField]
        private Text m_atkSpdText;
        [SerializeField]
        private Text m_atkSpdAddText;
        [SerializeField]
        private Text m_criticalRateText;
        [SerializeField]
        private Text m_criticalRateAddText;
        [SerializeField]
        private Text m_criticalDamageText;
        [SerializeField]
        private Text m_criticalDamageAddText;
        [SerializeField]
        private Text m_resistanceText;
        [SerializeField]
        private Text m_resistanceAddText;
        [SerializeField]
        private Text m_accuracyText;
        [SerializeField]
        private Text m_accuracyAddText;

        /// <summary>
        /// Each slot's own EquipType decides which equipment it shows, so the order of this array
        /// does not matter here.
        /// </summary>
        [SerializeField]
        private CharacterBoardChrEquipSlotUI[] m_equipmentSlotUIs;

        /// <summary>
        /// Slot index i shows the character's skill at index i from GetSkillInfo.
        /// </summary>
        [SerializeField]
        private CharacterBoardSkillSlotUI[] m_skillSlotUIs;

        /// <summary>
        /// Holds the displayed character. The CharacterInfo property reads and writes its Target,
        /// and every refresher checks it for null.
        /// </summary>
        private readonly WeakReference<GameCharacterInfo> m_weakCharacterInfo = new WeakReference<GameCharacterInfo>(null);

        #region Property
        private GameCharacterInfo CharacterInfo
        {
            get
            {
                return m_weakCharacterInfo.Target;
            }
            set
            {
                m_weakCharacterInfo.Target = value;
            }
        }

        /// <summary>
        /// Set from the packet in SetUp and sent back in the recommend request to identify the
        /// board entry.
        /// </summary>
        public long ContentUid
        {
            get;
            private set;
        }
        #endregion
                
        #region Public Function
        
        public override void Initialize()
        {
            base.Initialize();

            // Skill slots are initialized here and closed in OnWillBeClosed; equipment slots get
            // neither call in this class.
            foreach (var skillSlotUI in m_skillSlotUIs)
            {
                skillSlotUI.Initialize();
            }
        }


        public void SetUp(PkResCharacterBoardCharacterInfo boardCharacterInfo, int recommendNum)
        {
            ContentUid = boardCharacterInfo.ContentUid;
            m_userLv.text = string.Format("Lv. {0}", boardCharacterInfo.Lv);
            m_userName.text = boardCharacterInfo.Nickname;
            m_recommendNum.text = recommendNum.ToString();

            // The arena grade comes from the owner's arena point and ranking. The icon is assigned
            // in every case and then hidden when the grade is None.
            ArenaGradeID arenaGradeID = (ArenaGradeID)Singleton<ArenaInfoManager>.Instance.GetArenaGrade(boardCharacterInfo.ArenaPoint, boardCharacterInfo.ArenaRanking);
            m_userArenaImage.texture = Singleton<GameData>.Instance.GetArenaGradeIcon(arenaGradeID);
            m_userArenaImage.gameObject.SetActive(arenaGradeID != ArenaGradeID.None);

            // The packet's character info is wrapped in a new GameCharacterInfo, so no local
            // inventory lookup is involved.
            var characterInfo = new GameCharacterInfo(boardCharacterInfo.CharacterInfo);
            CharacterInfo = characterInfo;

            Refresh();
        }

        public void OnClickRecommend()
        {
            PkReqCharacterBoardRecommend packet = new PkReqCharacterBoardRecommend();
            packet.ContentUid = ContentUid;

            // The count does not change here. It updates only when OnResCharacterBoardRecommend
            // receives a result that passes CheckPacketResult.
            Singleton<GameRequest>.Instance.RecommandCharacterBoard(packet);
        }
        #endregion

        #region BaseUI methods
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            foreach (var skillSlotUI in m_skillSlotUIs)
            {
                skillSlotUI.CloseUI();
            }
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // Subscribed on chain and removed on unchain, so recommend responses update this popup
            // only while it is chained.
            Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend += OnResCharacterBoardRecommend;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Skipped while the singleton reports that the application is quitting, so Instance is
            // not touched during shutdown.
            if(!Singleton<GameRequest>.IsApplicationIsQuitting)
                Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend -= OnResCharacterBoardRecommend;
        }
        #endregion // BaseUI methods

        #region Private Functions
        private void Refresh()
        {
            if (CharacterInfo != null)
            {
                CharacterData characterData = CharacterInfo.CharacterData;

                m_chricon.texture = GameData.GetCharacterIcon(characterData);
                m_frame.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();
                m_elementalTypeImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(characterData));
                m_nameText.text = Singleton<GameData>.Instance.GetString(characterData.Name);

                m_rankIconUI.RefreshCharRank(CharacterInfo.IsAwaken, CharacterInfo.Rank);
                // Shows "+N" only for a positive strengthen level, so 3 gives "+3" and zero gives
                // an empty label.
                m_strengthenLevelText.text = CharacterInfo.StrengthenLevel > 0 ? string.Format("+{0}", CharacterInfo.StrengthenLevel) : string.Empty;
                // Shows the current level over the cap for the character's rank. For example,
                // level 25 with GetMaxLevel(Rank) returning 40 shows "25 / 40".
                m_levelText.text = string.Format("{0} / {1}", CharacterInfo.Level, Singleton<GameData>.Instance.GetMaxLevel(CharacterInfo.Rank));
                m_attrTypeText.text = Singleton<GameData>.Instance.GetCharacterTypeString(GameData.GetCharacterType(characterData));
            }
            else
            {
                // With no character, the element icon, name, rank, strengthen, level and type fall
                // back to placeholders such as "None" and "0 / 0".
                m_elementalTypeImage.sprite = GameData.GetElementalIcon(ElementalType.None);
                m_nameText.text = "None";

                m_rankIconUI.ResetUI();
                m_strengthenLevelText.text = string.Empty;
                m_levelText.text = string.Format("{0} / {1}", 0, 0);
                m_attrTypeText.text = string.Empty;
            }

            // The three sub-refreshers run on both branches. Each does its own null check and
            // blanks its widgets when nothing is held.
            RefreshStatInfo();
            RefreshEquipSlotUIs();
            RefreshSkillInfo();
        }

        private void RefreshStatInfo()
        {
            // Stats also need CharacterData, since the base stats are computed from it; without it
            // every label shows zero.
            if (CharacterInfo != null && CharacterInfo.CharacterData != null)
            {
                CharacterData characterData = CharacterInfo.CharacterData;
                // Base stats come from the character's data, rank, level and strengthen level, and
                // no equipment is passed in.
                CharacterAttribute attribByKindofStat = CharacterAttributeCalculator.CalcCharacterAttribute(characterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel);

                m_hpText.text = attribByKindofStat.MaxHp.ToString();
                m_atkText.text = attribByKindofStat.Atk.ToString();
                m_defText.text = attribByKindofStat.Def.ToString();
                m_atkSpdText.text = attribByKindofStat.AttackSpeed.ToString();
                // Critical rate and critical damage get a percent sign; the other stats show as
                // plain numbers.
                m_criticalRateText.text = string.Format("{0}%", attribByKindofStat.CriticalChance);
                m_criticalDamageText.text = string.Format("{0}%", attribByKindofStat.CriticalDamage);
                m_resistanceText.text = string.Format("{0}", attribByKindofStat.Resistence);
                m_accuracyText.text = string.Format("{0}", attribByKindofStat.Accuracy);

                // The equipment calculation starts from the base stats plus the equipped items'
                // data. Its result fills the "(+n)" labels beside the base values, so an Atk of
                // 120 there shows "(+120)".
                CharacterAttribute attribByKindofEquip = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(attribByKindofStat, CharacterInfo.GetCharacterEquipmentDatas());

                m_hpAddText.text = string.Format("(+{0})", attribByKindofEquip.MaxHp);
                m_atkAddText.text = string.Format("(+{0})", attribByKindofEquip.Atk);
                m_defAddText.text = string.Format("(+{0})", attribByKindofEquip.Def);
                m_atkSpdAddText.text = string.Format("(+{0})", attribByKindofEquip.AttackSpeed);
                m_criticalRateAddText.text = string.Format("(+{0}%)", attribByKindofEquip.CriticalChance);
                m_criticalDamageAddText.text = string.Format("(+{0}%)", attribByKindofEquip.CriticalDamage);
                m_resistanceAddText.text = string.Format("(+{0})", attribByKindofEquip.Resistence);
                m_accuracyAddText.text = string.Format("(+{0})", attribByKindofEquip.Accuracy);
            }
            else
            {
                // Every stat label is set to zero so no value from a previously shown character
                // stays visible.
                m_hpText.text = 0.ToString();
                m_atkText.text = 0.ToString();
                m_defText.text = 0.ToString();
                m_atkSpdText.text = 0.ToString();
                m_criticalRateText.text = string.Format("{0}%", 0);
                m_criticalDamageText.text = string.Format("{0}%", 0);
                m_resistanceText.text = string.Format("{0}", 0);
                m_accuracyText.text = string.Format("{0}", 0);

                m_hpAddText.text = string.Format("(+{0})", 0);
                m_atkAddText.text = string.Format("(+{0})", 0);
                m_defAddText.text = string.Format("(+{0})", 0);
                m_atkSpdAddText.text = string.Format("(+{0})", 0);
                m_criticalRateAddText.text = string.Format("(+{0}%)", 0);
                m_criticalDamageAddText.text = string.Format("(+{0}%)", 0);
                m_resistanceAddText.text = string.Format("(+{0})", 0);
                m_accuracyAddText.text = string.Format("(+{0})", 0);
            }
        }

        private void RefreshEquipSlotUIs()
        {
            if (CharacterInfo != null)
            {
                foreach (var equipmentSlotUI in m_equipmentSlotUIs)
                {
                    // Each slot asks the character for equipment of its own EquipType. If nothing
                    // is equipped for that type, the slot is reset.
                    EquipmentInfo equipmentInfo = CharacterInfo.GetEquipmentInfo(equipmentSlotUI.EquipType);
                    if (equipmentInfo != null)
                    {
                        // The character is passed as the owner so the slot's tooltip can be built
                        // with it.
                        equipmentSlotUI.SetEquipmentInfo(equipmentInfo, CharacterInfo);
                    }
                    else
                    {
                        equipmentSlotUI.ResetUI();
                    }
                }
            }
            else
            {
                foreach (var equipmentSlotUI in m_equipmentSlotUIs)
                {
                    equipmentSlotUI.ResetUI();
                }
            }
        }

        private void RefreshSkillInfo()
        {
            ModelData modelData = null;
            if (CharacterInfo != null)
            {
                modelData = CharacterInfo.ModelData;
            }

            for (int i = 0; i < m_skillSlotUIs.Length; ++i)
            {
                // Without a character or its ModelData, every skill slot is reset, since a slot
                // needs the model's elemental type.
                if (CharacterInfo == null || modelData == null)
                {
                    m_skillSlotUIs[i].ResetUI();
                }
                else
                {
                    CharacterSkillInfo skillInfo = CharacterInfo.GetSkillInfo(i);
                    if (skillInfo == null)
                    {
                        m_skillSlotUIs[i].ResetUI();
                    }
                    else
                    {
                        // Shows the skill's ID and level with the model's elemental type, so slot
                        // 1 shows GetSkillInfo(1). A null entry for that index resets the slot
                        // instead.
                        m_skillSlotUIs[i].SetSkillSlotInfo(skillInfo.SkillID, skillInfo.Level, modelData.Elemental);
                    }
                }
            }
        }
        #endregion // Private Functions

        #region Events
        private void OnResCharacterBoardRecommend(PkResCharacterBoardRecommend pkResCharacterBoardRecommend)
        {
            // Only a result accepted by NetEventErrorHandler.CheckPacketResult updates the count;
            // the packet type name is passed along with the result.
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterBoardRecommend.Result, typeof(PkResCharacterBoardRecommend).ToString()))
            {
                m_recommendNum.text = pkResCharacterBoardRecommend.RecommendNum.ToString();
            }
        }

        #endregion
    }
}
