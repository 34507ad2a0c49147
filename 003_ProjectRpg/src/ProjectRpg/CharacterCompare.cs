/*
 * Comparison helpers that order GameCharacterInfo entries for character list sorting. Each
 * OnCompareSort method tries a fixed chain of keys and returns the first non-zero result, so
 * earlier keys dominate and later ones only break ties. Every chain ends with the character UID,
 * which settles the order of entries whose other keys are all equal, unless the UIDs match too.
 * All keys except the UID go through CompareInt, which takes the ascending flag; the UID goes
 * through CompareUID, which does not. OnCompareSortHero adds its own first key and then reuses the
 * element chain.
 */
using System;
using UnityEngine;
using ProjectRpg;
using Object = UnityEngine.Object;

namespace ProjectRpg
{
    public static class CharacterCompare
    {
        #region Sort

        /// <summary>
        /// 정렬비교함수
        /// 랭크 → 강화 단계 → 레벨 → 속성 → 유형 → UID 순으로 정렬
        /// </summary>
        public static int OnCompareSortRank(GameCharacterInfo item1, GameCharacterInfo item2, bool isAscendingOrder)
        {
            // When only one argument is null, the non-null one sorts first: a null item2 returns
            // -1 and a null item1 returns 1, so nulls collect at the end of the list.
            if (item1 == null || item2 == null)
                return (item2 == null) ? -1 : 1;

            // Rank, strengthen level and level pass item1 first and so follow isAscendingOrder.
            // Element and type pass item2 first, which reverses them, so an ascending sort puts
            // the larger element or type value first.
            int result = 0;

            // 랭크
            result = CompareInt(item1.Rank, item2.Rank, isAscendingOrder);
            if (result != 0)
                return result;

            // 강화 단계
            result = CompareInt(item1.StrengthenLevel, item2.StrengthenLevel, isAscendingOrder);
            if (result != 0)
                return result;

            // 레벨
            result = CompareInt(item1.Level, item2.Level, isAscendingOrder);
            if (result != 0)
                return result;

            // 속성
            result = CompareInt((int)GameData.GetElementType(item2.CharacterData), (int)GameData.GetElementType(item1.CharacterData), isAscendingOrder);
            if (result != 0)
                return result;

            // 유형            
            result = CompareInt((int)item2.ModelData.CharacterType, (int)item1.ModelData.CharacterType, isAscendingOrder);
            if (result != 0)
                return result;

            // UID
            result = CompareUID(item2.UID, item1.UID);
            // CompareUID is given item2 first, so the tie-break is ascending by UID whatever the
            // flag: UIDs 5 and 9 give CompareUID(9, 5) = -1, and UID 5 comes first.
            return result;
        }

        /// <summary>
        /// 정렬비교함수
        /// 레벨 → 랭크 → 강화 단계 → 속성 → 유형 → UID 순으로 정렬
        /// </summary>
        public static int OnCompareSortLevel(GameCharacterInfo item1, GameCharacterInfo item2, bool isAscendingOrder)
        {
            if (item1 == null || item2 == null)
                return (item2 == null) ? -1 : 1;

            int result = 0;

            // 레벨
            result = CompareInt(item1.Level, item2.Level, isAscendingOrder);
            if (result != 0)
                return result;

            // 랭크
            result = CompareInt(item1.Rank, item2.Rank, isAscendingOrder);
            if (result != 0)
                return result;

            // 강화 단계
            result = CompareInt(item1.StrengthenLevel, item2.StrengthenLevel, isAscendingOrder);
            if (result != 0)
                return result;

            // 속성
            result = CompareInt((int)GameData.GetElementType(item2.CharacterData), (int)GameData.GetElementType(item1.CharacterData), isAscendingOrder);
            if (result != 0)
                return result;

            // 유형            
            result = CompareInt((int)item2.ModelData.CharacterType, (int)item1.ModelData.CharacterType, isAscendingOrder);
            if (result != 0)
                return result;

            // UID
            result = CompareUID(item2.UID, item1.UID);
            return result;
        }

        /// <summary>
        /// 정렬비교함수
        /// 속성 → 랭크 → 강화 단계 → 레벨 → 유형 → UID 순으로 정렬
        /// </summary>
        public static int OnCompareSortElemental(GameCharacterInfo item1, GameCharacterInfo item2, bool isAscendingOrder)
        {
            if (item1 == null || item2 == null)
                return (item2 == null) ? -1 : 1;

            // Element leads this chain and, as in the other chains, is compared with item2 first,
            // so ascending puts larger element values first.
            int result = 0;

            // 속성
            result = CompareInt((int)GameData.GetElementType(item2.CharacterData), (int)GameData.GetElementType(item1.CharacterData), isAscendingOrder);
            if (result != 0)
                return result;

            // 랭크
            result = CompareInt(item1.Rank, item2.Rank, isAscendingOrder);
            if (result != 0)
                return result;

            // 강화 단계
            result = CompareInt(item1.StrengthenLevel, item2.StrengthenLevel, isAscendingOrder);
            if (result != 0)
                return result;

            // 레벨
            result = CompareInt(item1.Level, item2.Level, isAscendingOrder);
            if (result != 0)
                return result;

            // 유형            
            result = CompareInt((int)item2.ModelData.CharacterType, (int)item1.ModelData.CharacterType, isAscendingOrder);
            if (result != 0)
                return result;

            // UID
            result = CompareUID(item2.UID, item1.UID);
            return result;
        }

        /// <summary>
        /// 정렬비교함수
        /// 유형 → 랭크 → 강화 단계 → 레벨 → 속성 → UID 순으로 정렬
        /// </summary>
        public static int OnCompareSortType(GameCharacterInfo item1, GameCharacterInfo item2, bool isAscendingOrder)
        {
            if (item1 == null || item2 == null)
                return (item2 == null) ? -1 : 1;

            int result = 0;

            // 유형            
            result = CompareInt((int)item2.ModelData.CharacterType, (int)item1.ModelData.CharacterType, isAscendingOrder);
            if (result != 0)
                return result;
            
            // 랭크
            result = CompareInt(item1.Rank, item2.Rank, isAscendingOrder);
            if (result != 0)
                return result;

            // 강화 단계
            result = CompareInt(item1.StrengthenLevel, item2.StrengthenLevel, isAscendingOrder);
            if (result != 0)
                return result;

            // 레벨
            result = CompareInt(item1.Level, item2.Level, isAscendingOrder);
            if (result != 0)
                return result;

            // 속성
            result = CompareInt((int)GameData.GetElementType(item2.CharacterData), (int)GameData.GetElementType(item1.CharacterData), isAscendingOrder);
            if (result != 0)
                return result;

            // UID
            result = CompareUID(item2.UID, item1.UID);
            return result;
        }

        /// <summary>
        /// 정렬비교함수
        /// 종족 → 속성 → 랭크 → 강화 단계 → 레벨 → 유형 → UID 순으로 정렬
        /// </summary>
        public static int OnCompareSortHero(GameCharacterInfo item1, GameCharacterInfo item2, bool isAscendingOrder)
        {
            if (item1 == null || item2 == null)
                return (item2 == null) ? -1 : 1;

            // Family ID passes item1 first, so unlike element and type it follows
            // isAscendingOrder, as rank and level do.
            int result = 0;

            // 종족  
            result = CompareInt((int)item1.ModelData.FamilyID, (int)item2.ModelData.FamilyID, isAscendingOrder);
            if (result != 0)
                return result;

            // 속성
            result = OnCompareSortElemental(item1, item2, isAscendingOrder);
            // Equal family IDs fall through to the element chain, which compares element, rank,
            // strengthen level, level, type and then UID.
            return result;
        }

        /// <summary>
        /// Returns 0 for equal UIDs, 1 when uid1 is smaller and -1 otherwise, so on its own it
        /// orders by descending first argument; callers swap the arguments to get ascending UID.
        /// </summary>
        public static int CompareUID(long uid1, long uid2)
        {
            if (uid1 == uid2)
                return 0;

            return (uid1 < uid2) ? 1 : -1;
        }

        /// <summary>
        /// Ascending puts the smaller value first and descending the larger one: CompareInt(3, 7,
        /// true) is -1 and CompareInt(3, 7, false) is 1. Equal values give 0, so the caller moves
        /// on to its next key.
        /// </summary>
        public static int CompareInt(int item1, int item2, bool isAscendingOrder)
        {
            if (item1 == item2)
                return 0;

            if (isAscendingOrder)
                return (item1 < item2) ? -1 : 1;

            return (item1 < item2) ? 1 : -1;
        }
        #endregion
    }
}
