/*
 * Popup announcing a newly obtained summoned creature with its icon and name. It exposes itself
 * through a static Instance from Initialize until it closes, and blocks manual closing during an
 * opening delay. In auto-close mode it destroys itself after five seconds and ignores clicks. The
 * back button acts as close while the popup is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonNoticeUI : BaseUI
    {
        [SerializeField]
        private RawImage m_smonImage;
        [SerializeField]
        private Text m_smonDesc;

        //  서버 통신 후 리소스 준비가 빨라 연출이 너무 순간적으로 보일때가 있습니다.
        //  이에 연출에 약간의 딜레이를 줍니다.           
        private bool m_waitTween = false;
        private bool m_isAutoClose = false;
        
        private static SummonNoticeUI s_instance = null;
        public static SummonNoticeUI Instance
        {
            get
            {
                return s_instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            s_instance = this;

            m_waitTween = true;

            // A preloaded popup starts no delay here, so m_waitTween stays true and manual close
            // stays blocked.
            if( m_isPreloadUI == false )
            {
                StartCoroutine( CoroutineUtil.DelayStart( 1.5f, () =>
                    {
                        m_waitTween = false;
                    } ) );
            }            
        }

        public void SetupUI( SummonedCreatureID smonCreatureID , bool isAutoClose )
        {
            m_isAutoClose = isAutoClose;

            if (m_isAutoClose)
            {
                // Stopped by StopAllCoroutines in OnWillBeClosed, so a closed popup does not
                // destroy itself again.
                StartCoroutine(CoroutineUtil.DelayStart(5f, DestroyUI));
            }

            SummonedCreatureData smonData = Singleton< GameData >.Instance.GetSummonedCreatureData( smonCreatureID );
            if( smonData == null )
            {
                ClearUI();
                return;
            }

            m_smonImage.texture = Singleton< GameData >.Instance.GetSmonVillageIcon( smonData );

            m_smonDesc.text = string.Format( Singleton< GameData >.Instance.GetString( StringID.UiPopupPetTempleGetTitle ), Singleton< GameData >.Instance.GetString( smonData.Name ) );
        }

        public void OnClickClose()
        {
            if( m_waitTween == true || m_isAutoClose == true)
            {
                return;
            }

            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Stops the opening delay and auto-close timers and drops the static reference, so
            // Instance returns null once closed.
            StopAllCoroutines();
            s_instance = null;
        }

        private void ClearUI()
        {
            m_smonImage.texture = null;
            m_smonDesc.text = string.Empty;
        }
        
        private void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed on enable and removed on disable, so a hidden popup ignores the back
            // button.
            UIManager.BackButtonEvent += OnEventBackButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIManager.BackButtonEvent -= OnEventBackButton;
        }
    }
}
