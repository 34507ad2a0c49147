/*
 * Plus and minus buttons for one feed type. Each click asks the evolution controller to add or
 * remove a feed and shows the count it returns. OnActionFeedAmountChanged is raised when the
 * selection changed, so the parent panel can recompute its preview.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SmonFeedUI : BaseUI
    {
        [SerializeField]
        private SummonedCreatureFeedDataType m_feedType;
        [SerializeField]
        private Text m_countText;

        public event Action OnActionFeedAmountChanged;

        public override void Initialize()
        {
            base.Initialize();
            
            // Resets only the shown count; the controller's feed selection is untouched here.
            SetCount( 0 );
        }

        public void Clear()
        {
            SetCount( 0 );
        }

        private void SetCount( int value )
        {
            m_countText.text = string.Format( "{0:N0}", value );
        }

        public void OnClickPlus()
        {
            int restFeedCount;

            // Full redraws the count without raising the event, NotEnough opens an alert, and any
            // other result does nothing.
            switch( Singleton<SummonedCreatureManager>.Instance.EvolutionController.TryAddFeed( m_feedType, out restFeedCount ) )
            {
                case GameResultCode.Full:
                    SetCount( restFeedCount );
                    break;
                case GameResultCode.Success:
                    SetCount( restFeedCount );
                    if( OnActionFeedAmountChanged != null )
                    {
                        OnActionFeedAmountChanged();
                    }
                    break;
                case GameResultCode.NotEnough:
                    UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiPopupAlertPetTempleDesc1 ), null );
                    break;
            }
        }

        public void OnClickMinus()
        {
            int restFeedCount;
            if( Singleton<SummonedCreatureManager>.Instance.EvolutionController.TrySubtractFeed( m_feedType, out restFeedCount ) )
            {
                SetCount( restFeedCount );
                if( OnActionFeedAmountChanged != null )
                {
                    OnActionFeedAmountChanged();
                }
            }
        }
    }
}
