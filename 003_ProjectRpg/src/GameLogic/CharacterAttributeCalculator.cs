/*
 * Derives character and equipment stats, equipment prices and a few game-mode values from the
 * tables in GameData.Instance, using only static methods and keeping no state between calls.
 * CalcCharacterAttribute builds a character's base stats from rank, level and strengthen level.
 * Each equipped item goes through CalcEquipmentAttribute, which yields a main attribute plus
 * option attributes. CalcTotalEquipmentAttribute sums those and the set-piece bonuses into one
 * AttributeEffectData. CalcExtraCharacterAttribute then turns such totals into an increment over
 * the base stats: flat values plus percentages of the base. Academy techniques feed an
 * AttributeEffectData in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class CharacterAttributeCalculator
    {
        /// <summary>
        /// Returns the stat multiplier configured for a star rank. Ranks 1 to 6 each read their own
        /// constant, and any other rank, including 0 or a negative value, falls back to the rank 1
        /// modulus rather than failing.
        /// </summary>
        private static float GetModulasFromRank(int rank)
        {
            switch (rank)
            {
                case 6: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star6Modulus).Value;
                case 5: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star5Modulus).Value;
                case 4: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star4Modulus).Value;
                case 3: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star3Modulus).Value;
                case 2: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star2Modulus).Value;
                case 1: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star1Modulus).Value;
            }

            return GameData.Instance.GetFloatConstantData(FloatConstantID.Star1Modulus).Value;
        }

        /// <summary>
        /// Maps a numeric rank to the CharacterRankID used to look up rank data such as the level
        /// cap. Out-of-range ranks fall back to rank 1, matching the other two rank helpers, so all
        /// three lookups in CalcCharacterAttribute stay on the same rank.
        /// </summary>
        private static CharacterRankID GetRankSymbol(int rank)
        {
            switch (rank)
            {
                case 6: return CharacterRankID.CharacterRank_06;
                case 5: return CharacterRankID.CharacterRank_05;
                case 4: return CharacterRankID.CharacterRank_04;
                case 3: return CharacterRankID.CharacterRank_03;
                case 2: return CharacterRankID.CharacterRank_02;
                case 1: return CharacterRankID.CharacterRank_01;
            }

            return CharacterRankID.CharacterRank_01;
        }

        /// <summary>
        /// Returns the per-level penalty fraction for a rank. CalcCharacterAttribute multiplies it
        /// by how many levels the character is below the rank's cap. Out-of-range ranks use the
        /// rank 1 gap.
        /// </summary>
        private static float GetRankGap(int rank)
        {
            switch (rank)
            {
                case 6: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star6RankGap).Value;
                case 5: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star5RankGap).Value;
                case 4: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star4RankGap).Value;
                case 3: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star3RankGap).Value;
                case 2: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star2RankGap).Value;
                case 1: return GameData.Instance.GetFloatConstantData(FloatConstantID.Star1RankGap).Value;
            }

            return GameData.Instance.GetFloatConstantData(FloatConstantID.Star1RankGap).Value;
        }

        /// <summary>
        /// Gives only the table base value of the main attribute an equipment slot carries at a
        /// rank, without strengthen bonuses. Each slot has one fixed attribute: weapon gives attack
        /// power, helm gives defense, armor gives max HP and shoes give attack speed. An unknown
        /// slot, a missing MainOptionData row or a rank outside 1..6 each yield a default
        /// AttributeInfo.
        /// </summary>
        public static AttributeInfo CalcMainAttributeInfo(EquipType type, int rank)
        {
            AttributeType attributeType = AttributeType.None;
            switch (type)
            {
                case EquipType.Weapon:
                    attributeType = AttributeType.AttackPower;
                    break;
                case EquipType.Helm:
                    attributeType = AttributeType.Defense;
                    break;
                case EquipType.Armor:
                    attributeType = AttributeType.MaxHp;
                    break;
                case EquipType.Shoes:
                    attributeType = AttributeType.AttackSpeed;
                    break;
                default:
                    return new AttributeInfo();
            }

            MainOptionData data = GameData.Instance.GetMainOptionData(attributeType);
            if (data == null)
            {
                return new AttributeInfo();
            }

            int value = 0;
            switch (rank)
            {
                case 1:
                    value = data.Rank1Value;
                    break;
                case 2:
                    value = data.Rank2Value;
                    break;
                case 3:
                    value = data.Rank3Value;
                    break;
                case 4:
                    value = data.Rank4Value;
                    break;
                case 5:
                    value = data.Rank5Value;
                    break;
                case 6:
                    value = data.Rank6Value;
                    break;
                default:
                    return new AttributeInfo();
            }

            return new AttributeInfo
            {
                AttributeType = attributeType,
                Value = value
            };
        }

        /// <summary>
        /// Computes an item's price. Invalid input returns 0: rank outside 1..6, rarity None or
        /// null data. A unique item returns its fixed table price, so rank and rarity have no
        /// effect on it. Otherwise the price is the base price plus 1200 per rank above 1, plus a
        /// rarity-scaled share of the rank's strip cost. Worked example: price 1000, rank 3, Rare
        /// and strip cost 4000 give 1000 + 2400 + (int)(4000 * 3 / 20) = 1000 + 2400 + 600 = 4000.
        /// </summary>
        public static int CalcEquipmentPrice(EquipmentData data, int rank, RarityType rarity)
        {
            if (rank < 1 || rank > 6 ||
                rarity == RarityType.None || data == null)
            {
                return 0;
            }

            if (data.IsUnique)
            {
                return data.Price;
            }

            // Rank is already confirmed to be 1..6 here, so this switch always replaces the None
            // default.
            var stripCostID = StripCostID.None;
            switch (rank)
            {
                case 1:
                    stripCostID = StripCostID.Rank1StripCost;
                    break;
                case 2:
                    stripCostID = StripCostID.Rank2StripCost;
                    break;
                case 3:
                    stripCostID = StripCostID.Rank3StripCost;
                    break;
                case 4:
                    stripCostID = StripCostID.Rank4StripCost;
                    break;
                case 5:
                    stripCostID = StripCostID.Rank5StripCost;
                    break;
                case 6:
                    stripCostID = StripCostID.Rank6StripCost;
                    break;
            }

            // Rarity is a weight from 1 for Normal to 5 for Legend. A rarity not listed here other
            // than None keeps weight 0 and adds no strip-cost share.
            var rarityValue = 0;
            switch (rarity)
            {
                case RarityType.Normal:
                    rarityValue = 1;
                    break;
                case RarityType.Magic:
                    rarityValue = 2;
                    break;
                case RarityType.Rare:
                    rarityValue = 3;
                    break;
                case RarityType.Hero:
                    rarityValue = 4;
                    break;
                case RarityType.Legend:
                    rarityValue = 5;
                    break;
            }

            var stripCostData = GameData.Instance.GetStripCostData(stripCostID);
            // A missing strip-cost row makes the whole price 0, not just the base price.
            if (stripCostData == null)
            {
                return 0;
            }

            // The float divisor 20f keeps the rarity share fractional, so Normal takes 5 percent
            // of the strip cost and Legend 25 percent. The (int) cast drops the fraction of the
            // final share only.
            return data.Price + (rank - 1) * 1200 +
                   (int)(stripCostData.Cost * (rarityValue / 20f));
        }

        /// <summary>
        /// Builds a character's base attribute set. HP, attack and defense are scaled by the rank
        /// modulus and by a level factor. Enemies keep their raw table values instead. The
        /// strengthen percentages are then applied to those three through
        /// EffectUtil.CalcAddValuePercent. The other stats are copied from the character data
        /// unchanged.
        /// </summary>
        public static CharacterAttribute CalcCharacterAttribute(CharacterData data, int rank, int lv, int strengthen)
        {
            var rankGap = GetRankGap(rank);
            var maxLevel = GameData.Instance.GetCharacterRankData(GetRankSymbol(rank)).MaxLevel;
            var rankModulus = GetModulasFromRank(rank);
            // The level factor shrinks linearly with distance from the rank's level cap and
            // reaches 1.0 at the cap. Example: gap 0.01, cap 50 and level 40 give 1 - 0.01 * 10 =
            // 0.9, so table HP 1000 with modulus 2 becomes 1800. The same factor is reused for
            // attack and defense despite its name.
            var hpAdjust = 1.0f - (rankGap * (maxLevel - lv));
            var hp = data.Hp * rankModulus * hpAdjust;
            var atk = data.Atk * rankModulus * hpAdjust;
            var def = data.Def * rankModulus * hpAdjust;
            // Enemy data bypasses both rank modulus and level scaling. Strengthen is still applied
            // below.
            if (data.AttrType == AttrType.Enemy)
            {
                hp = data.Hp;
                atk = data.Atk;
                def = data.Def;
            }

            var attackSpeed = data.AtkSpd;
            var criticalChance = data.CriticalProbability;
            var criticalDamage = data.CriticalDamage;
            var accuracy = data.Accuracy;
            // Resistance is raised to at least 1 even when the table holds 0 or a negative value.
            var resistence = Mathf.Max(1, data.Resistance);

            var strengthenAttr = CalcStrengthAttribute(strengthen);

            return new CharacterAttribute
            {
                MaxHp = (SecureInteger)EffectUtil.CalcAddValuePercent((int)hp, strengthenAttr.MaxHpPercent),
                Atk = (SecureInteger)EffectUtil.CalcAddValuePercent((int)atk, strengthenAttr.AtkPercent),
                Def = (SecureInteger)EffectUtil.CalcAddValuePercent((int)def, strengthenAttr.DefPercent),
                AttackSpeed = (SecureInteger)attackSpeed,
                CriticalChance = (SecureInteger)criticalChance,
                CriticalDamage = (SecureInteger)criticalDamage,
                Accuracy = (SecureInteger)accuracy,
                Resistence = (SecureInteger)resistence
            };
        }

        /// <summary>
        /// Sums academy technique bonuses for a character of the given element into a fresh
        /// AttributeEffectData. Each entry's technique and level select a TechniqueLevelData row.
        /// Element-specific attack techniques count only when they match type. An empty array
        /// returns an all-default result.
        /// </summary>
        public static AttributeEffectData CalcAcademyTechnicCharacterAttribute(AcademyTechnicData[] datas, ElementalType type)
        {
            AttributeEffectData attributeEffectData = new AttributeEffectData();

            for (int i = 0; i < datas.Length; ++i)
            {
                AcademyTechnicData data = datas[i];
                TechniqueLevelData levelData = GameData.Instance.GetTechniqueLevelData(data.TechnicID, data.Lv);

                AddCharacterAttributeWithTechnicData(attributeEffectData, levelData, type);
            }

            return attributeEffectData;
        }

        /// <summary>
        /// Convenience overload that runs the full equipment calculation and discards the collected
        /// buff ID arrays.
        /// </summary>
        public static CharacterAttribute CalcEquipmentCharacterAttribute(CharacterAttribute chrAttr,
            CharacterEquipmentData[] characterEquipmentDatas)
        {
            BuffID[] buffIDs;
            BuffID[] startBuffIDs;
            return CalcEquipmentCharacterAttribute(chrAttr, characterEquipmentDatas, out buffIDs, out startBuffIDs);
        }

        /// <summary>
        /// Sums all equipment and set bonuses first, then converts the total into an increment over
        /// chrAttr. The returned attribute holds only the equipment contribution, not chrAttr plus
        /// it. The buff IDs granted by completed sets come back through the out parameters.
        /// </summary>
        public static CharacterAttribute CalcEquipmentCharacterAttribute(CharacterAttribute chrAttr,
            CharacterEquipmentData[] characterEquipmentDatas, out BuffID[] buffIDs, out BuffID[] startBuffIDs)
        {
            var totalEquipmentAttribute = CalcTotalEquipmentAttribute(characterEquipmentDatas, out buffIDs, out startBuffIDs);
            return CalcExtraCharacterAttribute(chrAttr, totalEquipmentAttribute);
        }

        /// <summary>
        /// Accumulates every item's attributes into one AttributeEffectData, then adds set-piece
        /// bonuses and collects their buff IDs. A null array yields empty totals and empty,
        /// non-null buff arrays. Items whose equipment ID has no table entry are skipped here.
        /// CalcSetEquipmentAttribute applies the same skip on its own.
        /// </summary>
        private static AttributeEffectData CalcTotalEquipmentAttribute(CharacterEquipmentData[] characterEquipmentDatas, out BuffID[] buffIDs, out BuffID[] startBuffIDs)
        {
            AttributeEffectData attributeEffectData = new AttributeEffectData();
            List<BuffID> buffIDList = new List<BuffID>();
            List<BuffID> startBuffIDList = new List<BuffID>();

            if (characterEquipmentDatas != null)
            {
                foreach (CharacterEquipmentData characterEquipment in characterEquipmentDatas)
                {
                    EquipmentData equipmentData = GameData.Instance.GetEquipmentData(characterEquipment.id);
                    if (equipmentData == null)
                    {
                        continue;
                    }

                    // Each AttributeInfo is routed by type into the matching flat or percent field
                    // of the running total. Types AddEquipmentAttribute does not handle are
                    // dropped.
                    var attrInfoArr = CalcEquipmentAttribute(characterEquipment);
                    if (attrInfoArr == null)
                    {
                        continue;
                    }

                    foreach (AttributeInfo attrInfo in attrInfoArr)
                    {
                        AddEquipmentAttribute(ref attributeEffectData, attrInfo.AttributeType, attrInfo.Value);
                    }
                }

                // Set bonuses are counted over the whole equipped array once, after all per-item
                // stats are summed. Each set contributes its own buff lists. Duplicate buff IDs
                // from different sets are kept.
                var setItemAttrs = CalcSetEquipmentAttribute(characterEquipmentDatas);
                foreach (SetItemAttribute setItemAttr in setItemAttrs)
                {
                    attributeEffectData.Add(setItemAttr.AttributeEffectData);
                    if (setItemAttr.BuffIDs != null)
                    {
                        buffIDList.AddRange(setItemAttr.BuffIDs);
                    }
                    if (setItemAttr.StartBuffIDs != null)
                    {
                        startBuffIDList.AddRange(setItemAttr.StartBuffIDs);
                    }
                }
            }

            // Both out arrays are always assigned, even for null input, so callers never see null
            // here.
            buffIDs = buffIDList.ToArray();
            startBuffIDs = startBuffIDList.ToArray();
            return attributeEffectData;
        }

        /// <summary>
        /// Turns accumulated effect totals into the stat increment they grant on top of
        /// characterAttribute. HP, attack and defense each get their flat bonus plus
        /// EffectUtil.CalcPercent of the base stat with the accumulated percentage. The remaining
        /// five stats are taken straight from the totals, and the base has no effect on them. A
        /// null totals object returns an all-default attribute.
        /// </summary>
        public static CharacterAttribute CalcExtraCharacterAttribute(CharacterAttribute characterAttribute, AttributeEffectData attributeEffectData)
        {
            CharacterAttribute characterAttr = new CharacterAttribute();

            if (attributeEffectData == null)
            {
                return characterAttr;
            }

            AttributeEffectData attrData = attributeEffectData;

            characterAttr.MaxHp = (SecureInteger)(attrData.MaxHp + EffectUtil.CalcPercent(characterAttribute.MaxHp, attrData.MaxHpPercent));
            characterAttr.Atk = (SecureInteger)(attrData.Atk + EffectUtil.CalcPercent(characterAttribute.Atk, attrData.AtkPercent));
            characterAttr.Def = (SecureInteger)(attrData.Def + EffectUtil.CalcPercent(characterAttribute.Def, attrData.DefPercent));
            characterAttr.AttackSpeed = attrData.AtkSpd;
            characterAttr.CriticalChance = attrData.CriticalChance;
            characterAttr.CriticalDamage = attrData.CriticalDamage;
            characterAttr.Accuracy = attrData.Accuracy;
            characterAttr.Resistence = attrData.Resistence;

            return characterAttr;
        }

        /// <summary>
        /// Groups the equipped items by set ID and computes each set's bonus. Items with no set or
        /// no table entry are ignored. Every set present gets one SetItemAttribute, even with too
        /// few pieces or no set data, and in that case its attributes stay default and its buff
        /// arrays are empty. The input array must not be null, because it is enumerated directly.
        /// </summary>
        public static SetItemAttribute[] CalcSetEquipmentAttribute(CharacterEquipmentData[] equipmentDatas)
        {
            Dictionary<SetItemID, int> setItemGroups = new Dictionary<SetItemID, int>();
            foreach (var charEquip in equipmentDatas)
            {
                var equipData = GameData.Instance.GetEquipmentData(charEquip.id);
                if(equipData == null || equipData.SetItemID == SetItemID.None)
                    continue;

                // Counts pieces per set. Example: three items of set A and one of set B give A = 3
                // and B = 1.
                if (!setItemGroups.ContainsKey(equipData.SetItemID))
                {
                    setItemGroups[equipData.SetItemID] = 1;
                }
                else
                {
                    setItemGroups[equipData.SetItemID]++;
                }
            }

            List<SetItemAttribute> result = new List<SetItemAttribute>();
            foreach (var pair in setItemGroups)
            {
                SetItemAttribute setItemAttr = new SetItemAttribute();
                List<BuffID> buffIDList = new List<BuffID>();
                List<BuffID> startBuffIDList = new List<BuffID>();

                SetItemID setItemId = pair.Key;
                int pieceNumber = pair.Value;
                setItemAttr.SetItemID = setItemId;
                setItemAttr.PieceNumber = pieceNumber;

                var setItemData = GameData.Instance.GetSetItemData(pair.Key);
                if (setItemData != null)
                {
                    // Integer division counts how many full sets the pieces complete. Example: 5
                    // pieces with 2 required give 2, so AttributeValue1 is doubled. 1 piece gives
                    // 0 and no bonus. Only the first bonus tier of the set data is read.
                    int set = pieceNumber / setItemData.RequirePieceNumber1;
                    if (set > 0)
                    {
                        AddEquipmentAttribute(ref setItemAttr.AttributeEffectData,
                            setItemData.AttributeType1, setItemData.AttributeValue1 * set);
                        // Unlike the stat bonus, the buff IDs are added once however many full
                        // sets are completed.
                        if (setItemData.BuffId1 != BuffID.None)
                        {
                            buffIDList.Add(setItemData.BuffId1);
                        }
                        if (setItemData.StartBuffId1 != BuffID.None)
                        {
                            startBuffIDList.Add(setItemData.StartBuffId1);
                        }
                    }
                }

                setItemAttr.BuffIDs = buffIDList.ToArray();
                setItemAttr.StartBuffIDs = startBuffIDList.ToArray();

                result.Add(setItemAttr);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns every attribute one owned item grants: its main attribute, then its sub options,
        /// then its strengthen options. Unique items use fixed options from the equipment table,
        /// while normal items use the player-chosen main type and rolled options. A null argument
        /// or an unknown equipment ID gives an empty array, never null.
        /// </summary>
        public static AttributeInfo[] CalcEquipmentAttribute(CharacterEquipmentData equipmentData)
        {
            List<AttributeInfo> attributeList = new List<AttributeInfo>();
            if (equipmentData == null)
            {
                return attributeList.ToArray();
            }

            EquipmentData data = GameData.Instance.GetEquipmentData(equipmentData.id);
            if (data != null)
            {
                if (data.IsUnique)
                {
                    return CalcUniqueEquipmentAttribute(data, equipmentData.Rank, equipmentData.StrengthenLevel,
                        equipmentData.SubOptionDatas, equipmentData.StrengthenOptionDatas);
                }
                return CalcNormalEquipmentAttribute(data, equipmentData.Rank, equipmentData.MainOptionType,
                    equipmentData.StrengthenLevel, equipmentData.SubOptionDatas, equipmentData.StrengthenOptionDatas);
            }

            return attributeList.ToArray();
        }

        /// <summary>
        /// The main attribute comes from the item's own basic attribute, so the None main type is
        /// ignored. Up to four fixed optional attributes from the table are each paired by position
        /// with a sub-option entry, whose weight picks the rolled bonus. A slot is used only if its
        /// type is not None and the array is long enough. These fixed options are appended without
        /// merging, while strengthen options are merged by type into earlier entries.
        /// </summary>
        private static AttributeInfo[] CalcUniqueEquipmentAttribute(EquipmentData data, int rank, int strengthenLevel,
            EquipmentOptionData[] subOptionDatas, EquipmentOptionData[] strengthenOptionDatas)
        {
            List<AttributeInfo> attributeList = new List<AttributeInfo>();

            var attr = CalcMainAttributeInfo(data.ID, rank, AttributeType.None, strengthenLevel);
            // The main attribute is always added first, even when it is a default AttributeInfo,
            // so a later option of the same type merges into it.
            attributeList.Add(attr);

            if (subOptionDatas != null)
            {
                if (data.OptionalAttributeType1 != AttributeType.None && subOptionDatas.Length > 0)
                {
                    attr = CalcOptionalAttributeInfo(data.OptionalAttributeType1, data.OptionalAttributeValue1, rank,
                        subOptionDatas[0].Weight);
                    attributeList.Add(attr);
                }
                if (data.OptionalAttributeType2 != AttributeType.None && subOptionDatas.Length > 1)
                {
                    attr = CalcOptionalAttributeInfo(data.OptionalAttributeType2, data.OptionalAttributeValue2, rank,
                        subOptionDatas[1].Weight);
                    attributeList.Add(attr);
                }
                if (data.OptionalAttributeType3 != AttributeType.None && subOptionDatas.Length > 2)
                {
                    attr = CalcOptionalAttributeInfo(data.OptionalAttributeType3, data.OptionalAttributeValue3, rank,
                        subOptionDatas[2].Weight);
                    attributeList.Add(attr);
                }
                if (data.OptionalAttributeType4 != AttributeType.None && subOptionDatas.Length > 3)
                {
                    attr = CalcOptionalAttributeInfo(data.OptionalAttributeType4, data.OptionalAttributeValue4, rank,
                        subOptionDatas[3].Weight);
                    attributeList.Add(attr);
                }
            }

            if (strengthenOptionDatas != null)
            {
                foreach (EquipmentOptionData optionData in strengthenOptionDatas)
                {
                    attr = CalcRandomOptionalAttributeInfo(optionData.AttributeType, rank, optionData.Weight);
                    AddRandomAttributeInfo(attributeList, attr);
                }
            }

            return attributeList.ToArray();
        }

        /// <summary>
        /// The main attribute comes from MainOptionData for the chosen main type and rank. Sub
        /// options and strengthen options are rolled values, and each is merged into an existing
        /// entry of the same type when one exists. A rolled option matching the main type therefore
        /// adds to the main entry instead of appearing twice.
        /// </summary>
        private static AttributeInfo[] CalcNormalEquipmentAttribute(EquipmentData data, int rank,
            AttributeType mainAttributeType, int strengthenLevel, EquipmentOptionData[] subOptionDatas,
            EquipmentOptionData[] strengthenOptionDatas)
        {
            List<AttributeInfo> attributeList = new List<AttributeInfo>();

            var attr = CalcMainAttributeInfo(data.ID, rank, mainAttributeType, strengthenLevel);
            attributeList.Add(attr);

            if (subOptionDatas != null)
            {
                foreach (EquipmentOptionData optionData in subOptionDatas)
                {
                    attr = CalcRandomOptionalAttributeInfo(optionData.AttributeType, rank, optionData.Weight);
                    AddRandomAttributeInfo(attributeList, attr);
                }
            }

            if (strengthenOptionDatas != null)
            {
                foreach (EquipmentOptionData optionData in strengthenOptionDatas)
                {
                    attr = CalcRandomOptionalAttributeInfo(optionData.AttributeType, rank, optionData.Weight);
                    AddRandomAttributeInfo(attributeList, attr);
                }
            }

            return attributeList.ToArray();
        }

        /// <summary>
        /// Merges one attribute into the list by type. Exists stops at the first entry whose type
        /// matches, and the predicate itself adds the new value to that entry. If no entry matches,
        /// the info is appended. The summing therefore happens as a side effect of the search, and
        /// only the first matching entry is changed.
        /// </summary>
        public static void AddRandomAttributeInfo(List<AttributeInfo> attributeInfoList, AttributeInfo attributeInfo)
        {
            bool found = attributeInfoList.Exists(value =>
            {
                if (value.AttributeType == attributeInfo.AttributeType)
                {
                    value.Value += attributeInfo.Value;
                    return true;
                }
                return false;
            });

            if (!found)
            {
                attributeInfoList.Add(attributeInfo);
            }
        }

        /// <summary>
        /// Computes an item's main attribute including its strengthen bonus. Unique items use the
        /// table's own basic type, value and enchant growth, and ignore both rank and
        /// mainAttributeType. Other items take type, base value and growth from the MainOptionData
        /// row for mainAttributeType at this rank. An unknown ID, a None main type, missing option
        /// data or a rank outside 1..6 gives a default AttributeInfo.
        /// </summary>
        public static AttributeInfo CalcMainAttributeInfo(EquipmentID id, int rank, AttributeType mainAttributeType,
            int strengthen)
        {
            EquipmentData data = GameData.Instance.GetEquipmentData(id);
            if (data == null)
            {
                return new AttributeInfo();
            }

            var type = data.BasicAttributeType;
            var attrValue = data.BasicAttributeValue;
            var enchantAddValue = data.EnchantPerAddValue;
            var maxAddValue = data.MaxEnchantAddValue;
            if (!data.IsUnique)
            {
                if (!GetMainOptionData(mainAttributeType, rank, ref attrValue, ref enchantAddValue, ref maxAddValue))
                {
                    return new AttributeInfo();
                }
                type = mainAttributeType;
            }

            return CalcMainAttributeInfo(type, strengthen, attrValue, enchantAddValue, maxAddValue);
        }

        /// <summary>
        /// Overwrites the three ref values with the rank's row from MainOptionData and returns
        /// true. On any failure it returns false and leaves the callers' values as they were: a
        /// None type, a missing row, or a rank outside 1..6.
        /// </summary>
        private static bool GetMainOptionData(AttributeType type, int rank, ref int basicAttributeValue,
            ref float enchantPerAddValue, ref int maxEnchantAddValue)
        {
            MainOptionData data = GameData.Instance.GetMainOptionData(type);
            if (data == null || type == AttributeType.None)
            {
                return false;
            }

            switch (rank)
            {
                case 1:
                    basicAttributeValue = data.Rank1Value;
                    enchantPerAddValue = data.Rank1AddValue;
                    maxEnchantAddValue = data.Rank1MaxAddValue;
                    break;
                case 2:
                    basicAttributeValue = data.Rank2Value;
                    enchantPerAddValue = data.Rank2AddValue;
                    maxEnchantAddValue = data.Rank2MaxAddValue;
                    break;
                case 3:
                    basicAttributeValue = data.Rank3Value;
                    enchantPerAddValue = data.Rank3AddValue;
                    maxEnchantAddValue = data.Rank3MaxAddValue;
                    break;
                case 4:
                    basicAttributeValue = data.Rank4Value;
                    enchantPerAddValue = data.Rank4AddValue;
                    maxEnchantAddValue = data.Rank4MaxAddValue;
                    break;
                case 5:
                    basicAttributeValue = data.Rank5Value;
                    enchantPerAddValue = data.Rank5AddValue;
                    maxEnchantAddValue = data.Rank5MaxAddValue;
                    break;
                case 6:
                    basicAttributeValue = data.Rank6Value;
                    enchantPerAddValue = data.Rank6AddValue;
                    maxEnchantAddValue = data.Rank6MaxAddValue;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds strengthen growth to the base value. Each level up to 14 adds factor, truncated
        /// once after multiplying, and level 15 exactly adds maxAddValue on top. Example: base 100,
        /// factor 2.5, max 50: level 10 gives 100 + 25 = 125, and level 15 gives 100 + 35 + 50 =
        /// 185. Levels above 15 keep the 14-level growth but not the max bonus.
        /// </summary>
        private static AttributeInfo CalcMainAttributeInfo(AttributeType attributeType, int strengthen, int baseValue,
            float factor, int maxAddValue)
        {
            var value = baseValue;
            value += (int)(factor * Mathf.Min(strengthen, 14));
            if (strengthen == 15)
            {
                value += maxAddValue;
            }

            return new AttributeInfo
            {
                AttributeType = attributeType,
                Value = value
            };
        }

        /// <summary>
        /// Value of a fixed optional attribute on a unique item. The item's own baseValue replaces
        /// the rank minimum, and only the weighted share of the rank's enchant range is added on
        /// top.
        /// </summary>
        public static AttributeInfo CalcOptionalAttributeInfo(AttributeType attributeType, int baseValue, int rank, int weight)
        {
            var value = CalcEnchantOptionAddValue(attributeType, rank, weight);
            return new AttributeInfo
            {
                AttributeType = attributeType,
                Value = baseValue + value
            };
        }

        /// <summary>
        /// Value of a rolled option. It is the rank's enchant minimum plus EffectUtil.CalcPercent
        /// of the range (max - min) with the option's weight, so the weight picks a point within
        /// the range.
        /// </summary>
        public static AttributeInfo CalcRandomOptionalAttributeInfo(AttributeType attributeType, int rank, int weight)
        {
            int baseValue = 0;
            var value = CalcEnchantOptionAddValue(attributeType, rank, weight, out baseValue);
            return new AttributeInfo
            {
                AttributeType = attributeType,
                Value = baseValue + value
            };
        }

        /// <summary>
        /// Overload for callers that need only the weighted range share and not the rank minimum.
        /// </summary>
        private static int CalcEnchantOptionAddValue(AttributeType attributeType, int rank, int weight)
        {
            int baseValue = 0;
            return CalcEnchantOptionAddValue(attributeType, rank, weight, out baseValue);
        }

        /// <summary>
        /// Looks up the enchant range for an attribute type at a rank. The rank minimum goes out
        /// through baseValue, and the weighted share of max - min is returned. A missing
        /// EnchantOptionData row gives 0 for both. A rank outside 1..6 leaves min and max at 0, so
        /// the range is 0 and baseValue is 0.
        /// </summary>
        private static int CalcEnchantOptionAddValue(AttributeType attributeType, int rank, int weight, out int baseValue)
        {
            EnchantOptionData data = GameData.Instance.GetEnchantOptionData(attributeType);
            if (data == null)
            {
                baseValue = 0;
                return 0;
            }

            var enchantMin = 0;
            var enchantMax = 0;
            switch (rank)
            {
                case 1:
                    enchantMin = data.Rank1Min;
                    enchantMax = data.Rank1Max;
                    break;
                case 2:
                    enchantMin = data.Rank2Min;
                    enchantMax = data.Rank2Max;
                    break;
                case 3:
                    enchantMin = data.Rank3Min;
                    enchantMax = data.Rank3Max;
                    break;
                case 4:
                    enchantMin = data.Rank4Min;
                    enchantMax = data.Rank4Max;
                    break;
                case 5:
                    enchantMin = data.Rank5Min;
                    enchantMax = data.Rank5Max;
                    break;
                case 6:
                    enchantMin = data.Rank6Min;
                    enchantMax = data.Rank6Max;
                    break;
            }

            baseValue = enchantMin;
            return EffectUtil.CalcPercent(enchantMax - enchantMin, weight);
        }

        /// <summary>
        /// Builds the strengthen percentages for attack, defense and max HP. Each constant is cast
        /// to int before it is multiplied by the strengthen level, so its fractional part is lost.
        /// Example: a constant of 2.7 at strengthen 5 gives 2 * 5 = 10, not 13.
        /// </summary>
        private static StrengthenAttribute CalcStrengthAttribute(int strengthen)
        {
            return new StrengthenAttribute
            {
                AtkPercent = (int)GameData.Instance.GetFloatConstantData(FloatConstantID.StrengthenAtk).Value * strengthen,
                DefPercent = (int)GameData.Instance.GetFloatConstantData(FloatConstantID.StrengthenDef).Value * strengthen,
                MaxHpPercent = (int)GameData.Instance.GetFloatConstantData(FloatConstantID.StrengthenMaxHp).Value *
                               strengthen
            };
        }

        /// <summary>
        /// Returns only the strengthen increment for HP, attack and defense, as
        /// EffectUtil.CalcPercent of the given base with the strengthen percentages. All other
        /// stats in the result stay at their defaults.
        /// </summary>
        public static CharacterAttribute CalcExtraCharacterAttributeWithStrengthen(CharacterAttribute characterAttribute,
            int strengthen)
        {
            CharacterAttribute characterAttr = new CharacterAttribute();
            var strengthenAttr = CalcStrengthAttribute(strengthen);

            characterAttr.MaxHp = (SecureInteger)EffectUtil.CalcPercent(characterAttribute.MaxHp,
                strengthenAttr.MaxHpPercent);
            characterAttr.Atk = (SecureInteger)EffectUtil.CalcPercent(characterAttribute.Atk, strengthenAttr.AtkPercent);
            characterAttr.Def = (SecureInteger)EffectUtil.CalcPercent(characterAttribute.Def, strengthenAttr.DefPercent);

            return characterAttr;
        }

        /// <summary>
        /// Decides whether a leader skill applies in a world. All matches every world. Arena
        /// matches only Arena and GuildDungeon only GuildDungeon. GateOfDimension covers the
        /// DayOfWeek, Devil, Event and Secret worlds. Any other skill type never matches.
        /// </summary>
        public static bool IsMatchLeaderSkillType(LeaderSkillType leaderSkillType, WorldType worldType)
        {
            if (leaderSkillType == LeaderSkillType.All)
            {
                return true;
            }

            if (leaderSkillType == LeaderSkillType.Arena)
            {
                return worldType == WorldType.Arena;
            }

            if (leaderSkillType == LeaderSkillType.GateOfDimension)
            {
                if (worldType == WorldType.DayOfWeek || worldType == WorldType.Devil ||
                    worldType == WorldType.Event || worldType == WorldType.Secret)
                {
                    return true;
                }
                return false;
            }

            if (leaderSkillType == LeaderSkillType.GuildDungeon)
            {
                return worldType == WorldType.GuildDungeon;
            }

            return false;
        }

        /// <summary>
        /// Adds a value to the field of the running totals that matches the attribute type. Flat
        /// and percent variants of HP, attack and defense go to separate fields. Types without a
        /// case, including None, are ignored. The totals type is compared with null elsewhere, so
        /// it is a reference type, and each local alias writes to the same instance the caller
        /// holds.
        /// </summary>
        private static void AddEquipmentAttribute(ref AttributeEffectData attributeEffectData, AttributeType attrType,
            int value)
        {
            switch (attrType)
            {
                case AttributeType.MaxHp:
                {
                    var data = attributeEffectData;
                    data.MaxHp = (SecureInteger)(data.MaxHp + value);
                    break;
                }
                case AttributeType.MaxHpPercent:
                {
                    var data = attributeEffectData;
                    data.MaxHpPercent = (SecureInteger)(data.MaxHpPercent + value);
                    break;
                }
                case AttributeType.AttackPower:
                {
                    var data = attributeEffectData;
                    data.Atk = (SecureInteger)(data.Atk + value);
                    break;
                }
                case AttributeType.AttackPowerPercent:
                {
                    var data = attributeEffectData;
                    data.AtkPercent = (SecureInteger)(data.AtkPercent + value);
                    break;
                }
                case AttributeType.Defense:
                {
                    var data = attributeEffectData;
                    data.Def = (SecureInteger)(data.Def + value);
                    break;
                }
                case AttributeType.DefensePercent:
                {
                    var data = attributeEffectData;
                    data.DefPercent = (SecureInteger)(data.DefPercent + value);
                    break;
                }
                case AttributeType.AttackSpeed:
                {
                    var data = attributeEffectData;
                    data.AtkSpd = (SecureInteger)(data.AtkSpd + value);
                    break;
                }
                case AttributeType.CriticalChanceRating:
                {
                    var data = attributeEffectData;
                    data.CriticalChance = (SecureInteger)(data.CriticalChance + value);
                    break;
                }
                case AttributeType.CriticalDamagePercent:
                {
                    var data = attributeEffectData;
                    data.CriticalDamage = (SecureInteger)(data.CriticalDamage + value);
                    break;
                }
                case AttributeType.SkillHitRating:
                {
                    var data = attributeEffectData;
                    data.Accuracy = (SecureInteger)(data.Accuracy + value);
                    break;
                }
                case AttributeType.SkillResistRating:
                {
                    var data = attributeEffectData;
                    data.Resistence = (SecureInteger)(data.Resistence + value);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a summoned creature's skill factor for levels 0 to 10. An unknown creature or
        /// any other level gives 0.
        /// </summary>
        public static float GetSummonedCreatureSkillFactor(SummonedCreatureID id, int lv)
        {
            var data = GameData.Instance.GetSummonedCreatureData(id);
            if (data == null)
            {
                return 0;
            }

            switch (lv)
            {
                case 0: return data.Lv0skillFactor;
                case 1: return data.Lv1skillFactor;
                case 2: return data.Lv2skillFactor;
                case 3: return data.Lv3skillFactor;
                case 4: return data.Lv4skillFactor;
                case 5: return data.Lv5skillFactor;
                case 6: return data.Lv6skillFactor;
                case 7: return data.Lv7skillFactor;
                case 8: return data.Lv8skillFactor;
                case 9: return data.Lv9skillFactor;
                case 10: return data.Lv10skillFactor;
            }

            return 0;
        }

        /// <summary>
        /// Adds one technique level's value to the effect totals. Generic rate techniques always
        /// apply, and attack, defense and HP go to their percent fields. Element-specific attack
        /// techniques add to the attack percentage only when the character's element matches.
        /// Techniques without a case have no effect. levelData is read without a null check, so a
        /// valid row is assumed.
        /// </summary>
        private static void AddCharacterAttributeWithTechnicData(AttributeEffectData effectData,
            TechniqueLevelData levelData, ElementalType type)
        {
            var value = levelData.InLevelApplyTechniqueValue;
            switch (levelData.Technique)
            {
                case TechniqueID.AttackPowerRateUp:
                    effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    break;
                case TechniqueID.DefencePowerRateUp:
                    effectData.DefPercent = (SecureInteger)(effectData.DefPercent + value);
                    break;
                case TechniqueID.CriticalDamageUp:
                    effectData.CriticalDamage = (SecureInteger)(effectData.CriticalDamage + value);
                    break;
                case TechniqueID.ResistanceUp:
                    effectData.Resistence = (SecureInteger)(effectData.Resistence + value);
                    break;
                case TechniqueID.AccuracyUp:
                    effectData.Accuracy = (SecureInteger)(effectData.Accuracy + value);
                    break;
                case TechniqueID.AttackSpeedRateUp:
                    effectData.AtkSpd = (SecureInteger)(effectData.AtkSpd + value);
                    break;
                case TechniqueID.MaxHpRateUp:
                    effectData.MaxHpPercent = (SecureInteger)(effectData.MaxHpPercent + value);
                    break;
                case TechniqueID.FireAttackPowerRateUp:
                    if (type == ElementalType.Fire)
                    {
                        effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    }
                    break;
                case TechniqueID.WaterAttackPowerRateUp:
                    if (type == ElementalType.Water)
                    {
                        effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    }
                    break;
                case TechniqueID.WindAttackPowerRateUp:
                    if (type == ElementalType.Wind)
                    {
                        effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    }
                    break;
                case TechniqueID.LightAttackPowerRateUp:
                    if (type == ElementalType.Light)
                    {
                        effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    }
                    break;
                case TechniqueID.DarkAttackPowerRateUp:
                    if (type == ElementalType.Dark)
                    {
                        effectData.AtkPercent = (SecureInteger)(effectData.AtkPercent + value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Effective rank of an item: a unique item always has its table rank, and other items keep
        /// the passed rank. An unknown ID returns -1.
        /// </summary>
        public static int GetRank(EquipmentID id, int rank)
        {
            var data = GameData.Instance.GetEquipmentData(id);
            if (data == null)
            {
                return -1;
            }

            return GetRank(data, rank);
        }

        public static int GetRank(EquipmentData data, int rank)
        {
            return (data.IsUnique ? data.Rank : rank);
        }

        /// <summary>
        /// Effective rarity of an item: a unique item always has its table rarity, and other items
        /// keep the passed rarity. An unknown ID returns None.
        /// </summary>
        public static RarityType GetRarityType(EquipmentID id, RarityType rarityType)
        {
            var data = GameData.Instance.GetEquipmentData(id);
            if (data == null)
            {
                return RarityType.None;
            }

            return GetRarityType(data, rarityType);
        }

        public static RarityType GetRarityType(EquipmentData data, RarityType rarityType)
        {
            return (data.IsUnique ? data.Rarity : rarityType);
        }

        /// <summary>
        /// Reads one trial floor's enemy ranks and levels and the stat additions for its enemies,
        /// taking either the Normal or the Hard columns of the floor data. addAttr is always
        /// assigned. If the floor has no table row, both results stay at their defaults.
        /// </summary>
        public static TrialDungeonEnemyData CalcTrialDungeonData(TrialFloorLevelID trialFloorLevelID, bool isNormal, out CharacterAttribute addAttr)
        {
            TrialDungeonEnemyData enemyData = new TrialDungeonEnemyData();
            addAttr = new CharacterAttribute();

            TrialFloorLevelData levelData = GameData.Instance.GetTrialFloorLevelData(trialFloorLevelID);
            if (levelData != null)
            {
                if (isNormal)
                {
                    enemyData.EnemyRank = levelData.NormalMonsterRank;
                    enemyData.EnemyLv = levelData.NormalMonsterLevel;
                    enemyData.BossRank = levelData.NormalBossRank;
                    enemyData.BossLv = levelData.NormalBossLevel;

                    addAttr.MaxHp = (SecureInteger)levelData.NormalHp;
                    addAttr.Atk = (SecureInteger)levelData.NormalAtk;
                    addAttr.Def = (SecureInteger)levelData.NormalDef;
                    addAttr.AttackSpeed = (SecureInteger)levelData.NormalAtkSpd;
                    addAttr.CriticalChance = (SecureInteger)levelData.NormalCriticalChance;
                    addAttr.CriticalDamage = (SecureInteger)levelData.NormalCriticalDamage;
                    addAttr.Accuracy = (SecureInteger)levelData.NormalAccuracy;
                    addAttr.Resistence = (SecureInteger)levelData.NormalResistence;
                }
                else
                {
                    enemyData.EnemyRank = levelData.HardMonsterRank;
                    enemyData.EnemyLv = levelData.HardMonsterLevel;
                    enemyData.BossRank = levelData.HardBossRank;
                    enemyData.BossLv = levelData.HardBossLevel;

                    addAttr.MaxHp = (SecureInteger)levelData.HardHp;
                    addAttr.Atk = (SecureInteger)levelData.HardAtk;
                    addAttr.Def = (SecureInteger)levelData.HardDef;
                    addAttr.AttackSpeed = (SecureInteger)levelData.HardAtkSpd;
                    addAttr.CriticalChance = (SecureInteger)levelData.HardCriticalChance;
                    addAttr.CriticalDamage = (SecureInteger)levelData.HardCriticalDamage;
                    addAttr.Accuracy = (SecureInteger)levelData.HardAccuracy;
                    addAttr.Resistence = (SecureInteger)levelData.HardResistence;
                }
            }
            return enemyData;
        }
    }
}
