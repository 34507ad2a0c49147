/*
 * Holds the state of one piece of equipment: its identity, table data, rank, rarity, strengthen
 * level, main option, and two option lists (sub options, and options gained by strengthening). An
 * instance is built from a server packet, from table data alone for display with UID 0, or as a
 * deep copy of another instance. EquipmentController looks entries up by UID and calls Strengthen
 * after a successful enchant response. Equip and Unequip flip IsEquipped and raise OnActionEquip.
 * GetCharacterEquipmentData packs the current state into the snapshot that attribute calculation
 * reads.
 */
using System;
using System.Collections.Generic;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
    /// <summary>
    /// 장비 정보
    /// </summary>
    public class EquipmentInfo
    {
        /// <summary>
        /// Zero marks an instance that has no server item behind it. The table-data constructor
        /// always sets zero, and Clear resets the value to zero.
        /// </summary>
        public long UID { get; private set; }                           // 장비 고유ID, 0일경우 미사용중

        /// <summary>
        /// The equipment ID is stored in a SecureInteger keyed by its own SecureID. The property
        /// casts between the enum and int on every get and set, so callers never touch the raw
        /// field.
        /// </summary>
        private readonly SecureInteger m_secureEquipItemID = new SecureInteger(SecureID.EquipmentInfoID);
        public EquipmentID ID                                           // 장비 아이템ID
        {
            get
            {
                return (EquipmentID)m_secureEquipItemID.GetValue();
            }
            private set
            {
                m_secureEquipItemID.SetValue((int)value);
            }
        }
            
        public int Rank { get; private set; }                           // 랭크
        public RarityType Rarity { get; private set; }                  // 장비 등급
        /// <summary>
        /// The strengthen level is held the same way as ID, in a SecureInteger with its own
        /// SecureID key.
        /// </summary>
        private readonly SecureInteger m_secureStrengthenLevel = new SecureInteger(SecureID.EquipmentInfoStrengthenLevel);
        public int StrengthenLevel                                      // 강화 수치
        {
            get
            {
                return m_secureStrengthenLevel.GetValue();
            }
            private set
            {
                m_secureStrengthenLevel.SetValue(value);
            }
        }
        public AttributeType MainOptionType { get; private set; }       // 주 옵션 종류

        /// <summary>
        /// Sub options come from the packet's basic option list, or, for table-built items, from
        /// the table's four optional attribute slots with weight 0.
        /// </summary>
        private readonly List<EquipmentOptionData> m_subOptionDatas = new List<EquipmentOptionData>();              // 부 옵션 목록
        /// <summary>
        /// This list grows by one entry for each Strengthen call that carries an attribute other
        /// than None.
        /// </summary>
        private readonly List<EquipmentOptionData> m_strengthenedOptionDatas = new List<EquipmentOptionData>();     // 강화 옵션 목록

        public int ModificationNum { get; private set; }                // 재연마 횟수
        public EquipmentData Data { get; private set; }                 // 장비 정보 테이블 정보

        public bool IsEquipped { get; private set; }                    // 캐릭터에게 장착되었음?

        /// <summary>
        /// Data is null after Clear, or when the packet or copy constructor finds no table entry.
        /// These properties then fall back to None and false instead of throwing.
        /// </summary>
        public EquipType Type { get { return Data == null ? EquipType.None : Data.EquipType; } }
        public bool IsSetItem { get { return Data == null ? false : Data.SetItemID != SetItemID.None; } }

        /// <summary>
        /// Both Equip and Unequip raise this event with the new IsEquipped value, even when the
        /// value did not change.
        /// </summary>
        public event Action<bool> OnActionEquip;

        /// <summary>
        /// 클리어 시킵니다.
        /// </summary>
        public void Clear()
        {
            // Only identity and options are reset; Rank, Rarity, StrengthenLevel, ModificationNum
            // and IsEquipped keep their values. With Data null, Type reads None and IsExist
            // returns false afterwards.
            UID = 0;
            ID = EquipmentID.None;
            Data = null;

            MainOptionType = AttributeType.None;
            m_subOptionDatas.Clear();
            m_strengthenedOptionDatas.Clear();
        }

        /// <summary>
        /// CharacterInfo가 사용할 장착 장비의 특성을 얻어옵니다.
        /// </summary>
        /// <returns>캐릭터체크용 장비데이터</returns>
        public CharacterEquipmentData GetCharacterEquipmentData()
        {
            // The option arrays are new copies of the lists, so options added by later Strengthen
            // calls do not appear in a snapshot already handed out.
            CharacterEquipmentData characterEquipmentData = new CharacterEquipmentData();
            characterEquipmentData.id = ID;
            characterEquipmentData.Rank = Rank;
            characterEquipmentData.Rarity = Rarity;
            characterEquipmentData.StrengthenLevel = StrengthenLevel;

            characterEquipmentData.MainOptionType = MainOptionType;
            characterEquipmentData.SubOptionDatas = m_subOptionDatas.ToArray();
            characterEquipmentData.StrengthenOptionDatas = m_strengthenedOptionDatas.ToArray();

            return characterEquipmentData;
        }

        /// <summary>
        /// 부 옵션 정보를 얻어옵니다.
        /// </summary>
        /// <param name="index">인덱스</param>
        /// <returns>위치한 인덱스의 부 옵션 정보</returns>
        public EquipmentOptionData GetSubOptionData(int index)
        {
            // An out-of-range index returns null rather than throwing, and so does any index when
            // there are no sub options.
            if (index < 0 || index >= m_subOptionDatas.Count)
            {
                return null;
            }
            return m_subOptionDatas[index];
        }

        /// <summary>
        /// 메인 속성 레이블
        /// </summary>
        /// <returns></returns>
        public string GetMainAttributeInfoText()
        {
            // Only the first attribute the calculator returns is turned into text. An empty result
            // yields an empty string.
            AttributeInfo[] attributes = GameLogic.CharacterAttributeCalculator.CalcEquipmentAttribute(GetCharacterEquipmentData());

            if (attributes.Length == 0)
            {
                return string.Empty;
            }

            return GameData.Instance.GetAttributeInfoText(attributes[0]);
        }

        /// <summary>
        /// 장비 착용시 정보 업데이트
        /// </summary>
        public void Equip()
        {
            IsEquipped = true;
            if (null != OnActionEquip) OnActionEquip(IsEquipped);
        }

        /// <summary>
        /// 장비 탈착시 정보 업데이트
        /// </summary>
        public void Unequip()
        {
            IsEquipped = false;
            if (null != OnActionEquip) OnActionEquip(IsEquipped);
        }

        /// <summary>
        /// 요청 할 장비 속성이 존재하는지 검사
        /// </summary>
        /// <param name="attrType">검사 하고자 하는 속성</param>
        /// <returns></returns>
        public bool IsExist(AttributeType attrType)
        {
            // 검색 유효성 검사
            if (Data == null || attrType == AttributeType.None )
                return false;

            // 서브 옵션
            if (m_subOptionDatas.Exists((EquipmentOptionData optionData)
                => { return optionData.AttributeType == attrType; }))
                return true;

            // 강화 옵션
            return m_strengthenedOptionDatas.Exists((EquipmentOptionData optionData)
                => { return optionData.AttributeType == attrType; });
        }

        /// <summary>
        /// 장비 강화시 강화정보 변경(강화 횟수, 강화 옵션)
        /// </summary>
        /// <param name="stengthenLevel"></param>
        /// <param name="optionAttrType"></param>
        /// <param name="optionWeight"></param>
        public void Strengthen(int stengthenLevel, AttributeType optionAttrType, int optionWeight)
        {
            // 강화 횟수 갱신
            StrengthenLevel = stengthenLevel;

            // The level is written before this check, so a call with None still leaves the new
            // level in place. The controller calls Strengthen only when the response's enchant
            // number is higher than the current level.
            if (AttributeType.None == optionAttrType)
            {
                // The error is logged only when the new level is listed in
                // GameConstant.EquipmentStrengthenLevelsForEnchantOption. At any other level a
                // None option is expected, and nothing is added either way.
                if (Array.Exists(GameConstant.EquipmentStrengthenLevelsForEnchantOption, lv => lv == StrengthenLevel))
                {
                    // 오류 : 강화 레벨(3,6,9,12,...)에 해당하는 강화 속성이 존재하지 않음
                    DalnoTix.LogError("error equipment strengthen : strengthenLv(" + StrengthenLevel + ")'s AttributeType None.");
                }
                //강화단계에 따른 강화옵션 부여가 아닌 강화 단계 수치 기능만 넣을때 AttributeType를 None으로 설정
                return;
            }

            // 강화 옵션 추가
            m_strengthenedOptionDatas.Add(new EquipmentOptionData() { AttributeType = optionAttrType, Weight = optionWeight });
        }

        /// <summary>
        /// 서버에서 수신된 정보를 통해 초기화를 하는 생성자입니다.
        /// </summary>
        /// <param name="equipItem">장비정보 패킷</param>
        public EquipmentInfo(PkEquipItemInfo equipItem)
        {
            // If the ID is None or has no table entry, an error is logged and reported and
            // construction stops. Rank, Rarity, level, ModificationNum and both option lists then
            // keep their defaults.
            UID = equipItem.Uid;
            ID = (EquipmentID)equipItem.EquipItemId;

            Data = GameData.Instance.GetEquipmentData(ID);
            if (ID == EquipmentID.None || null == Data)
            {
                string message = string.Format("failed create equipment info : {0}", ID);
                DalnoTix.LogError(message);

                ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                return;
            }

            // Rank and rarity pass through the calculator together with the table data, rather
            // than being taken from the packet as is.
            Rank = CharacterAttributeCalculator.GetRank(Data, equipItem.Rank);
            Rarity = CharacterAttributeCalculator.GetRarityType(Data, (RarityType)equipItem.Rarity);

            IsEquipped = equipItem.IsEquipped;      // 창비 여부
            StrengthenLevel = equipItem.EnchantNum; // 강화 횟수
            ModificationNum = equipItem.ModificationNum; // 연마 횟수

            MainOptionType = (AttributeType)equipItem.BasicAttribute;

            if (null != equipItem.BasicOptionList)
            {
                // BasicOptionPercentageList is read with the same index, so it must be at least as
                // long as BasicOptionList. None entries are skipped but keep their position. For
                // example, options [A, None, B] with percentages [10, 0, 20] give sub options A at
                // 10 and B at 20.
                for (int i = 0; i < equipItem.BasicOptionList.Count; ++i)
                {
                    AttributeType optionAttrType = (AttributeType)equipItem.BasicOptionList[i];
                    if (AttributeType.None == optionAttrType)
                    {
                        continue;
                    }
                    m_subOptionDatas.Add(new EquipmentOptionData() { AttributeType = optionAttrType, Weight = equipItem.BasicOptionPercentageList[i] });
                }
            }

            if (null != equipItem.EnchantOptionList)
            {
                // Enchant options pair with EnchantOptionPercentageList by index in the same way,
                // with the same length requirement.
                for (int i = 0; i < equipItem.EnchantOptionList.Count; ++i)
                {
                    AttributeType optionAttrType = (AttributeType)equipItem.EnchantOptionList[i];
                    if (AttributeType.None == optionAttrType)
                    {
                        continue;
                    }
                    m_strengthenedOptionDatas.Add(new EquipmentOptionData() { AttributeType = optionAttrType, Weight = equipItem.EnchantOptionPercentageList[i] });
                }
            }
        }

        /// <summary>
        /// 특정 장비아이템 생성
        /// </summary>
        /// <param name="equipmentData">장비 정보 테이블 데이터</param>
        /// <param name="rank">장비 표시 랭크 단계</param>
        /// <param name="rarity">장비 등급</param>
        /// <param name="strengthenLv">장비 강화 단계</param>
        public EquipmentInfo(EquipmentData equipmentData, int rank, RarityType rarity, int strengthenLv)
        {
            // This constructor builds a display item from table data alone, with no server UID.
            // The rank and rarity arguments still pass through the calculator.
            UID = 0;                        // 고유 ID 저장 안함
            ID = equipmentData.ID;          // 장비 아이템 ID

            Data = equipmentData;
            if (ID == EquipmentID.None || null == Data)
            {
                string message = string.Format("failed create equipment info by EquipmentData : {0}", ID);
                DalnoTix.LogError(message);

                ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                return;
            }

            Rank = CharacterAttributeCalculator.GetRank(Data, rank);
            Rarity = CharacterAttributeCalculator.GetRarityType(Data, rarity);

            IsEquipped = false;                 // 창비안함
            StrengthenLevel = strengthenLv;     // 고정 강화단계
            ModificationNum = 0;                // 고정 재연마 횟수

            // The main option comes from the table. Each of the four optional table attributes
            // that is not None becomes a sub option with weight 0. The strengthened list stays
            // empty whatever strengthenLv is.
            MainOptionType = Data.BasicAttributeType;
            if (Data.OptionalAttributeType1 != AttributeType.None)
            {
                m_subOptionDatas.Add(new EquipmentOptionData() { AttributeType = Data.OptionalAttributeType1, Weight = 0 });
            }
            if (Data.OptionalAttributeType2 != AttributeType.None)
            {
                m_subOptionDatas.Add(new EquipmentOptionData() { AttributeType = Data.OptionalAttributeType2, Weight = 0 });
            }
            if (Data.OptionalAttributeType3 != AttributeType.None)
            {
                m_subOptionDatas.Add(new EquipmentOptionData() { AttributeType = Data.OptionalAttributeType3, Weight = 0 });
            }
            if (Data.OptionalAttributeType4 != AttributeType.None)
            {
                m_subOptionDatas.Add(new EquipmentOptionData() { AttributeType = Data.OptionalAttributeType4, Weight = 0 });
            }

            // A table entry that is not unique is only logged; the instance is still fully built.
            if (false == equipmentData.IsUnique)
            {
                DalnoTix.LogError("failed create equipment info by EquipmentData : not unique : " + ID);
            }
        }

        /// <summary>
        /// (내 장비가 아닌) 단일 장비의 특정 아이템ID (특정 장비 소지자 장비로 -장비 완성도 획득- 보여줄 때 주로 사용)
        /// </summary>
        /// <param name="equipmentData">장비 정보 테이블의 장비 아이템ID</param>
        public EquipmentInfo(EquipmentData equipmentData)
            : this(equipmentData, equipmentData.Rank, equipmentData.Rarity, 0
            )
        {
        }

        /// <summary>
        /// 복사 생성자
        /// </summary>
        /// <param name="sourceInfo">복제할 장비</param>
        public EquipmentInfo(EquipmentInfo sourceInfo)
        {
            // This makes a deep copy: option entries are new objects, so changing or strengthening
            // the copy does not touch the source's lists. Subscribers to OnActionEquip are not
            // carried over.
            UID = sourceInfo.UID;
            ID = sourceInfo.ID;

            // Data is looked up again from GameData by ID rather than copied from the source. If
            // the lookup fails, construction stops after UID and ID, and the remaining fields keep
            // their defaults.
            Data = GameData.Instance.GetEquipmentData(ID);
            if (ID == EquipmentID.None || null == Data)
            {
                string message = string.Format("failed create equipment info : {0}", ID);
                DalnoTix.LogError(message);

                ErrorReportManager.Instance().SendSecureLog(message, string.Empty);
                return;
            }

            Rank = sourceInfo.Rank;
            Rarity = sourceInfo.Rarity;

            IsEquipped = sourceInfo.IsEquipped;
            StrengthenLevel = sourceInfo.StrengthenLevel;
            ModificationNum = sourceInfo.ModificationNum;

            MainOptionType = sourceInfo.MainOptionType;
            foreach (EquipmentOptionData subOptionData in sourceInfo.m_subOptionDatas)
            {
                m_subOptionDatas.Add(new EquipmentOptionData()
                {
                    AttributeType = subOptionData.AttributeType,
                    Weight = subOptionData.Weight
                });
            }
            foreach (EquipmentOptionData strengthenedOptionData in sourceInfo.m_strengthenedOptionDatas)
            {
                m_strengthenedOptionDatas.Add(new EquipmentOptionData()
                {
                    AttributeType = strengthenedOptionData.AttributeType,
                    Weight = strengthenedOptionData.Weight
                });
            }
        }
    }
}
