/*
 * Revive offer on the battle result screen that opens itself and shows the revive cash cost taken
 * from the game constants.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleResultResurrectionUI : BaseUI
    {
        #region inspector property
        [SerializeField] private Text m_resurrectionCashValueText = null;
        #endregion


        #region public methods
        public void OpenUI()
        {
            SetActive(true);

            int resurrectionCashValue = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.BattleReviveCash);
            // N0 drops decimals and adds group separators for the current culture, so 1500 shows
            // as 1,500 under en-US.
            m_resurrectionCashValueText.text = string.Format("{0:N0}", resurrectionCashValue);
        }
        #endregion
    }
}
