/*
 * Fills the character book list with one element's characters. SetUp keeps the caller's list of
 * collected IDs, resets the list, stops running coroutines and starts an asynchronous fill with
 * that element's character data. Each item is marked collected when its ID appears in the kept
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace ProjectRpg
{
    public class CharacterBookCustomListUI : CustomScrollListBoxUI<CharacterData, CharacterBookListItemUI>
    {
        private List<int> m_collrectedList = new List<int>();

        public void SetUp(ElementalType elementalType, List<int> collrectedList)
        {
            m_collrectedList = collrectedList;

            ResetList();
            StopAllCoroutines();
            SetDataListAsync(Singleton<GameData>.Instance.GetCharacterDatasbyElementalType(elementalType));
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // The kept list is the instance the caller passed in, so clearing it here also empties
            // the caller's list.
            m_collrectedList.Clear();
        }

        protected override void SetItemData(CharacterData itemData, CharacterBookListItemUI item)
        {
            var isCollected = m_collrectedList.Contains((int)itemData.ID);
            item.SetCharacterInfo(itemData, isCollected);
        }
    }
}
