/*
 * One slot in the boss battle AI list, showing a character's icon, an elemental frame and an order
 * number. SetupUI records the slot position first. It hides the slot when there is no respawn data
 * or when GameData has no character for its ChrID. Otherwise it fills the icon and frame and
 * applies the order through SetOrder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleOptionBossBattleAiSlotUI : BaseUI
    {
        [SerializeField] private RawImage m_icon;
        [SerializeField] private Image m_frameImage;
        [SerializeField] private Text m_orderText;

        public int Position
        {
            get;
            private set;
        }

        public int Order
        {
            get;
            private set;
        }        

        public void SetupUI(int pos, RespawnData respawnData, int order = 0)
        {
            // Position is recorded even when the slot ends up hidden.
            Position = pos;

            if (respawnData == null)
            {
                this.SetActive(false);
                return;
            }

            this.SetActive(true);

            ChrID chrId = respawnData.ChrId;

            var charData = Singleton<GameData>.Instance.GetCharacterData(chrId);
            if (charData == null)
            {
                DalnoTix.LogError("not found character Data : " + chrId, true);
                SetActive(false);
                return;
            }

            m_icon.texture = GameData.GetCharacterIcon(charData);
            m_frameImage.sprite = GameData.GetElementType(charData).GetCharacterSlotElementalFrame();
            SetOrder(order);
        }

        public void SetOrder(int order)
        {
            Order = order;

            // For example, order 3 shows "3", while the default 0 or any negative value shows
            // blank text.
            m_orderText.text = Order > 0 ? Order.ToString() : string.Empty;
        }
    }
}
