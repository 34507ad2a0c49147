/*
 * Plays the draw effect of a season event random box and then shows what was won. On init it shows
 * the box cost read from game data. When a parent popup hands it a reward, it shows an effect and
 * a panel, waits m_delayTime seconds, hides them and opens the popup that fits the reward type.
 * IsWaitRes is true for that delay, and the parent popups check it to block new requests, tab
 * switches and closing.
 */
using ProjectRpg;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    ///     시즌이벤트 상점 뽑기 UI
    /// </summary>
    public class SeasonEventGachaUI : BaseUI
    {
        /// <summary>
        /// Chooses which box data supplies the cost shown; it is set per instance in the inspector.
        /// </summary>
        [SerializeField]
        private SeasonEventRandomBoxID m_eventRandomBoxID;

        [SerializeField]
        private Text m_cost;

        [SerializeField]
        private GameObject m_effectGO;

        [SerializeField]
        private GameObject m_pannelGO;

        /// <summary>
        /// Seconds the effect stays up before the reward popup opens; 1.8 unless the inspector sets
        /// another value.
        /// </summary>
        [SerializeField]
        public float m_delayTime = 1.8f;

        public bool IsWaitRes { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            m_effectGO.SetActive(false);
            m_pannelGO.SetActive(false);

            SeasonEventRandomBoxData seasonEventRandomBoxData = null;
            switch (m_eventRandomBoxID)
            {
                case SeasonEventRandomBoxID.HalloweenRandombox:
                {
                    seasonEventRandomBoxData = Singleton<GameData>.Instance.GetSeasonEventRandomBoxData(SeasonEventRandomBoxID.HalloweenRandombox);
                    break;
                }

                case SeasonEventRandomBoxID.WinteEventRandombox:
                {
                    seasonEventRandomBoxData = Singleton<GameData>.Instance.GetSeasonEventRandomBoxData(SeasonEventRandomBoxID.WinteEventRandombox);
                    break;
                }
            }

            // Falls back to a cost of 1 when the id matches neither case or no data is found.
            int costValue = seasonEventRandomBoxData == null ? 1 : seasonEventRandomBoxData.SeasonEventGoodsValue;
            m_cost.text = string.Format("{0:N0}", costValue);

            IsWaitRes = false;
        }

        public void StartEffect(Protocol.PkItemInfo pkItemInfo)
        {
            // Set before the coroutine starts, so parent clicks stay blocked for the whole delay
            // until EndEffect clears it.
            IsWaitRes = true;
            m_effectGO.SetActive(true);
            m_pannelGO.SetActive(true);

            // The reward is captured by the lambda and shown only after the delay, through
            // EndEffect.
            StartCoroutine(CoroutineUtil.DelayStart(m_delayTime, () => { EndEffect(pkItemInfo); }));
        }

        private void EndEffect(Protocol.PkItemInfo pkItemInfo)
        {
            IsWaitRes = false;
            m_effectGO.SetActive(false);
            m_pannelGO.SetActive(false);

            ShowRewardItemPopup(pkItemInfo);
        }

        private void ShowRewardItemPopup(Protocol.PkItemInfo pkItemInfo)
        {
            ItemType itemType = (ItemType)pkItemInfo.ItemType;
            int itemID = pkItemInfo.ItemId;
            int itemAmount = pkItemInfo.Amount;

            switch (itemType)
            {
                // Characters open the character info popup with its close button hidden.
                case ItemType.Character:
                {
                    var characterInfoUi = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
                    characterInfoUi.Setup((ChrID)itemID);
                    characterInfoUi.SetCloseBtnActive(false);
                    break;
                }

                case ItemType.Equipment:
                {
                    EquipmentData equipmentData = Singleton<GameData>.Instance.GetEquipmentData((EquipmentID)itemID);

                    // Only unique equipment opens a popup. Non-unique equipment logs an error and
                    // shows nothing, and equipment with no data is skipped without a log.
                    if (equipmentData != null && equipmentData.IsUnique == true)
                    {
                        var equipInfoUi = UIManager.Instance.LoadUI<CommonEquipInfoUI>();
                        equipInfoUi.SetEquipmentInfo(new EquipmentInfo(equipmentData), null, false);
                    }
                    else if (equipmentData != null && equipmentData.IsUnique == false)
                    {
                        DalnoTix.LogError("invalid quest reward item : reward equip is not unique. : " + equipmentData.ID, true);
                    }

                    break;
                }

                // Every other type goes to the generic item popup with its amount.
                default:
                {
                    var itemInfoUi = UIManager.Instance.LoadUI<CommonItemInfoUI>();
                    itemInfoUi.Setup(itemType, itemID, itemAmount);
                    break;
                }
            }
        }
    }
}
