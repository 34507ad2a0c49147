/*
 * Fills one item slot of a package product with an icon, a name, an amount text and, for character
 * items, a rank badge. SetUp picks one of seven numbered slot field triples on ShopProductData by
 * index. It passes that slot's item type, ID and count to SetPackageItemListUI, which hides the
 * widget for an empty slot or fills it from GameData lookups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class PackageItemListUI : BaseUI
    {
        [SerializeField]
        private RawImage Icon;

        [SerializeField]
        private Text ItemName;

        [SerializeField]
        private Text Amount;

        [SerializeField]
        private RankIconUI m_rankIconUI;


        /// <summary>
        /// index is 1-based and must be from 1 to 7; any other value matches no case, so the widget
        /// keeps the content and visibility it already had. For example, index 3 reads the
        /// ProductSet03 type, ID and count.
        /// </summary>
        public void SetUp(int index, ShopProductData shopProductData)
        {
            switch (index)
            {
                case 1:
                    SetPackageItemListUI(shopProductData.ProductSet01itemType,
                                         shopProductData.ProductSet01itemID,
                                         shopProductData.ProductSet01itemNum);
                    break;

                case 2:
                    SetPackageItemListUI(shopProductData.ProductSet02itemType,
                                         shopProductData.ProductSet02itemID,
                                         shopProductData.ProductSet02itemNum);
                    break;

                case 3:
                    SetPackageItemListUI(shopProductData.ProductSet03itemType,
                                         shopProductData.ProductSet03itemID,
                                         shopProductData.ProductSet03itemNum);
                    break;

                case 4:
                    SetPackageItemListUI(shopProductData.ProductSet04itemType,
                                         shopProductData.ProductSet04itemID,
                                         shopProductData.ProductSet04itemNum);
                    break;
                case 5:
                    SetPackageItemListUI(shopProductData.ProductSet05itemType,
                                         shopProductData.ProductSet05itemID,
                                         shopProductData.ProductSet05itemNum);
                    break;
                case 6:
                    SetPackageItemListUI(shopProductData.ProductSet06itemType,
                                         shopProductData.ProductSet06itemID,
                                         shopProductData.ProductSet06itemNum);
                    break;
                case 7:
                    SetPackageItemListUI(shopProductData.ProductSet07itemType,
                                         shopProductData.ProductSet07itemID,
                                         shopProductData.ProductSet07itemNum);
                    break;
            }
        }

        private void SetPackageItemListUI(ItemType itemType, int itemId, int amount)
        {
            // A slot counts as empty only when the type is None and the amount is zero together. A
            // None type with a nonzero amount, or a real type with zero amount, is still shown.
            if (itemType == ItemType.None && amount == 0)
            {
                SetActive(false);
                return;
            }

            SetActive(true);
            // The icon, name and count text are all resolved from the same type and ID pair, and
            // the raw amount is passed to GameData for formatting.
            Icon.texture = GameData.Instance.GetItemIcon(itemType, itemId);
            ItemName.text = GameData.Instance.GetItemName(itemType, itemId);
            Amount.text = GameData.Instance.GetItemCountString(itemType, itemId, amount);
            
            // The rank badge is turned on for any character item before the lookup, with the item
            // ID cast to ChrID. If no character data is found, the badge stays visible without a
            // refresh and keeps the rank it showed before.
            if (itemType == ItemType.Character)
            {
                m_rankIconUI.SetActive(true);

                CharacterData charData = GameData.Instance.GetCharacterData((ChrID)itemId);

                if (charData != null)
                {
                    m_rankIconUI.RefreshCharRank(GameData.IsAwaken(charData), charData.BirthRank);
                }
            }
            else
            {
                // Non-character slots hide the badge, so a widget that earlier showed a character
                // does not keep its rank badge.
                m_rankIconUI.SetActive(false);
            }
        }
    }
}
