/*
 * A component that lets the scenario system find and work a UI element. On enable it registers
 * with ScenarioManager, retrying after each update until that succeeds, and on disable it
 * unregisters. It finds the owning ManagedUI by walking up the parents and subscribes to its
 * open-complete event, which it raises again as OnActionTargetCompleteOpen. m_chainedAction
 * records that subscription so OnDisable removes it once. It also gives screen position and size,
 * simulates clicks on its own handlers, and passes interactability changes to the owner object by
 * SendMessage.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


namespace ProjectRpg
{
    /// <summary>
    /// シナリオ実行上で必要な情報を公開するクラス
    /// </summary>
    public class ScenarioControlUI : MonoBehaviour
    {
        [SerializeField]
        public ManagedUI OwnerManagedUI;

        [SerializeField]
        public GameObject OwnerRootObject;  // 親オブジェクトが分かりにくいので、わざわざアサインする様にしました

        [SerializeField]
        public ScenarioControlUiID ID;

        /// <summary>
        /// Looks up the owner on first use; with no ManagedUI anywhere up the chain it reports
        /// true, so OnClick goes ahead.
        /// </summary>
        public bool IsCompleteOpen
        {
            get
            {
                if(OwnerManagedUI == null)
                {
                    CheckAndSetOwnerManagedUI();

                    if(OwnerManagedUI == null)
                    {
                        return true;
                    }
                }
                return OwnerManagedUI.IsCompleteOpen;
            }
        }
        public Vector2 ScreenPos
        {
            get
            {
                var rt = this.gameObject.GetComponent<RectTransform>();
                Vector3 screenPos = UIManager.Instance.UICamera.WorldToScreenPoint(this.transform.position);
                if(Mathf.Approximately(rt.pivot.x, 0.5f) == false)
                {
                    // Moves the point from the pivot to the rect centre; e.g. pivot x 0 and width
                    // 100 add 50.
                    screenPos.x += rt.rect.width * (0.5f - rt.pivot.x);
                }
                if (Mathf.Approximately(rt.pivot.y, 0.5f) == false)
                {
                    screenPos.y += rt.rect.height * (0.5f - rt.pivot.y);
                }
                return screenPos;
            }
        }
        public Vector2 Size
        {
            get
            {
                var rt = this.gameObject.GetComponent<RectTransform>();
                return rt.rect.size;
            }
        }

        /// <summary>
        /// オーナーオブジェクト
        /// </summary>
        public GameObject OwnerObject
        {
            get
            {
                if(OwnerRootObject != null)
                {
                    return OwnerRootObject;
                }
                return this.gameObject;
            }
        }

        /// <summary>
        /// オーナーオブジェクトのインデックス（兄弟の中で）
        /// </summary>
        public int OwnerSiblingIndex
        {
            get
            {
                if (OwnerRootObject != null)
                {
                    return OwnerRootObject.transform.GetSiblingIndex();
                }
                return this.transform.GetSiblingIndex();
            }
        }

        public event Action OnActionTargetCompleteOpen;

        /// <summary>
        /// UIクリック
        /// </summary>
        /// <returns>
        /// クリック出来た場合はtrue
        /// クリック出来なかった場合はfalse
        /// </returns>
        public bool OnClick()
        {
            if (IsCompleteOpen == false)
            {
                return false;
            }

            bool isInvoked = false;

            // inject pointer event
            Vector3 pos = UIManager.Instance.UICamera.WorldToScreenPoint(this.transform.position);
            var pointer = new PointerEventData(EventSystem.current) { position = pos };

            // pointer click
            var handlers = this.gameObject.GetComponents<IPointerClickHandler>();
            if (handlers != null && handlers.Length > 0)
            {
                DalnoTix.Log("ScenarioControlUI.OnClick : " + this.gameObject.name);
                foreach (var handler in handlers)
                {
                    handler.OnPointerClick(pointer);
                }

                if (handlers.Length > 0)
                {
                    isInvoked = true;
                }
            }

            // ボタンSE発火
            var uiSound = this.gameObject.GetComponent<UISound>();
            // Sound is played by hand only for press or release triggers, since this path calls
            // OnPointerClick directly and sends no press or release events.
            if (    uiSound != null
                 && (    uiSound.Trigger == UISound.SndTrigger.OnPress
                      || uiSound.Trigger == UISound.SndTrigger.OnRelease))
            {
                uiSound.Play();
            }

            return isInvoked;
        }

        /// <summary>
        /// シナリオによる操作抑制状態を通知
        /// </summary>
        /// <param name="isInteractable">操作される状態かどうか</param>
        public void NotifyScenarioRestrictionInteractable(bool isInteractable)
        {
            var msg = new NotifyMsg()
            {
                ControlUiID = this.ID,
                IntParam1 = isInteractable ? 1 : 0,
            };

            // SendMessage goes to every component on the owner object; DontRequireReceiver means
            // no error is raised when none handles it.
            this.OwnerObject.SendMessage("OnMsgScenarioRestrictionInteractable", msg, SendMessageOptions.DontRequireReceiver);
        }

        public class NotifyMsg
        {
            public ScenarioControlUiID ControlUiID;
            /// <summary>
            /// 1 when the UI may be used, 0 when the scenario restricts it.
            /// </summary>
            public int IntParam1;
        }

        void OnEventCompleteOpenUI()
        {
            if (OnActionTargetCompleteOpen != null)
            {
                OnActionTargetCompleteOpen();
            }
        }

        void CheckAndSetOwnerManagedUI()
        {
            if(OwnerManagedUI != null)
            {
                return;
            }

            // The search starts at this object and ends at the first ManagedUI up to the root; if
            // none is found, OwnerManagedUI stays null.
            for(Transform tr = this.transform; tr != null; tr = tr.parent)
            {
                this.OwnerManagedUI = tr.GetComponent<ManagedUI>();
                if(OwnerManagedUI != null)
                {
                    break;
                }
            }

            // Subscribes only while active in the hierarchy and not already subscribed, so
            // OnDisable can remove the subscription once.
            if(OwnerManagedUI != null
                && this.gameObject.activeInHierarchy == true
                && m_chainedAction == false)
            {
                m_chainedAction = true;
                OwnerManagedUI.OnActionCompleteOpen += OnEventCompleteOpenUI;
            }
        }

        bool m_chainedAction;

        void TryRegisterControlUI()
        {
            bool isSuccess = true;
            // Checking ContainControlUI first keeps the same component from being registered
            // twice.
            if (Singleton<ScenarioManager>.Instance.ContainControlUI(this) == false)
            {
                isSuccess = Singleton<ScenarioManager>.Instance.OnEnabledControlUI(this);
            }
            if (isSuccess == false)
            {
                // A failed registration is tried again after an update, and keeps being retried
                // until it succeeds or OnDisable stops the coroutines.
                StartCoroutine(CoroutineUtil.AfterUpdate(() => { TryRegisterControlUI(); }));
            }
        }

        void OnEnable()
        {
            if (OwnerManagedUI == null)
            {
                CheckAndSetOwnerManagedUI();
            }
            else
            {
                // This path sets m_chainedAction as well, so OnDisable removes the subscription.
                if (m_chainedAction == false)
                {
                    m_chainedAction = true;
                    OwnerManagedUI.OnActionCompleteOpen += OnEventCompleteOpenUI;
                }
            }

            TryRegisterControlUI();
        }

        void OnDisable()
        {
            // Cancels a pending registration retry, so a disabled object does not register itself
            // later.
            StopAllCoroutines();

            // ScenarioManager is not touched while the application is quitting.
            if (Singleton<ScenarioManager>.IsApplicationIsQuitting == false)
            {
                Singleton<ScenarioManager>.Instance.OnDisabledControlUI(this);
            }

            if (this.OwnerManagedUI != null
                && m_chainedAction == true)
            {
                OwnerManagedUI.OnActionCompleteOpen -= OnEventCompleteOpenUI;
                m_chainedAction = false;
            }
        }
    }
}
