/*
 * Equipment slot for one serialized EquipType. It keeps the equipment and its owner from
 * SetEquipmentInfo so the SetTooltip override can attach a tooltip built from both.
 */
namespace ProjectRpg
{
    public class CharacterBoardChrEquipSlotUI : EquipmentInfoBaseSlotUI
    {
        [UnityEngine.SerializeField]
        private EquipType m_equipType;

        private EquipmentInfo m_equipmentInfo;
        private GameCharacterInfo m_ownerGameCharacterInfo;

        #region Property
        public EquipType EquipType
        {
            get { return m_equipType; }
        }
        #endregion

        #region Public Function
        public override void SetEquipmentInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo = null)
        {
            m_equipmentInfo = equipmentInfo;
            m_ownerGameCharacterInfo = ownerGameCharacterInfo;

            // The fields are stored before the base call, so they are already set if that call
            // leads to SetTooltip.
            base.SetEquipmentInfo(m_equipmentInfo, m_ownerGameCharacterInfo);
        }
        #endregion

        #region Private Function
        protected override void SetTooltip()
        {
            base.SetTooltip();
            TooltipUtil.SetTooltip(this.gameObject, m_equipmentInfo, m_ownerGameCharacterInfo);
        }
        #endregion
    }
}
