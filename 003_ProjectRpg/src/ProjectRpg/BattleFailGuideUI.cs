/*
 * Battle-failure guide popup that starts hidden, opens with its don't-show-again toggle cleared,
 * and writes every toggle change to the game options.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleFailGuideUI : BaseUI
    {

        #region inspector properties
        [SerializeField] private Toggle m_toggleNoShow = null;
        #endregion

        #region public methods
        public void OpenUI()
        {
            SetActive(true);
            // Assigning isOn raises the toggle's onValueChanged only when the value actually
            // changes, so a change event fires here only if the toggle was left checked.
            m_toggleNoShow.isOn = false;
        }
        #endregion

        #region BaseUI methods
        public override void Initialize()
        {
            base.Initialize();

            SetActive(false);
        }
        #endregion

        #region UI events
        public void OnClickCloseButton()
        {
            SetActive(false);
        }

        public void OnChangedNoShowToggle(bool isOn)
        {
            bool isNoShow = isOn;
            // The option is saved on every change rather than on close, so unchecking before
            // closing undoes it.
            Singleton<GameOptionInfo>.Instance.SetBattleFailGuideOff(isNoShow);
        }
        #endregion
    }
}
