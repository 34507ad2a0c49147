/*
 * One reward slot of a wish panel. SetUp draws the icon and amount and records the spring menu ID,
 * and the roulette later compares that ID with the server's result through IsMatchWishResult.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WishListItemUI : BaseUI
    {
        [SerializeField]
        private RawImage m_itemIcon;

        [SerializeField]
        private Text m_itemNum;

        public int WishSpringMenuID
        {
            get;
            private set;
        }

        public void SetUp(string iconName, int amount, int menuID)
        {
            m_itemIcon.texture = Singleton<GameData>.Instance.GetImage(iconName, false);
            // An amount of 0 leaves the count blank; any other value is shown with group
            // separators.
            m_itemNum.text = (0 == amount) ? string.Empty : string.Format("{0:N0}", amount);
            WishSpringMenuID = menuID;
        }

        public bool IsMatchWishResult(int menuID)
        {
            return WishSpringMenuID == menuID;
        }
    }
}
