/*
 * Controls a dropped item in the scene: after Initialize it starts fading at 3 seconds and is
 * removed at 3.5, or earlier when tapped. Every initialized drop goes into a shared static list,
 * so ClearAllDropObjects can remove them all at once. Removal resets the renderer state, destroys
 * the object through SfxFactory and plays a pickup sound. Gold drops also show their amount on a
 * HUD label.
 */
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg
{
    public class DropObject : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_labelPrefeb;

        private TapGesture m_tapGesture;
        private ObjectRenderState m_renderState;
        /// <summary>
        /// Shared by all instances; entries are added in Initialize and emptied only by
        /// ClearAllDropObjects.
        /// </summary>
        private static readonly List<DropObject> s_DropObjectStorage = new List<DropObject>();
        private ItemType m_itemType;
        private int m_amount;
        
        /// <summary>
        /// Guards DestoryDropObject so that the timer, a tap and ClearAllDropObjects together run
        /// the teardown and pickup effects only once.
        /// </summary>
        private bool m_waitDestroy;

        public static void ClearAllDropObjects()
        {
            foreach (var each in s_DropObjectStorage)
            {
                each.DestoryDropObject();
            }

            s_DropObjectStorage.Clear();
        }

        /// <summary>
        /// Must run after Awake, since the fade coroutine uses m_renderState. Example: initialized
        /// at t=0, the drop starts disappearing at t=3.0 and is torn down at t=3.5.
        /// </summary>
        public void Initialize(ItemType itemType, int amount)
        {
            m_itemType = itemType;
            m_amount = amount;

            StartCoroutine(CoroutineUtil.DelayStart(3.0f, () =>
            {
                StartCoroutine(m_renderState.Disappear(0.5f, 0.0f));
            }));
            StartCoroutine(CoroutineUtil.DelayStart(3.5f, DestoryDropObject));

            m_waitDestroy = false;

            s_DropObjectStorage.Add(this);
        }

        private void OnTapped(object sender, System.EventArgs e)
        {
            DestoryDropObject();
        }

        private void DestoryDropObject()
        {
            if (!m_waitDestroy)
            {
                m_renderState.ResetRendererState();
                SfxFactory.DestroySfx(gameObject);
                m_waitDestroy = true;

                SetTakeSfx();
            }
        }

        private void SetTakeSfx()
        {
            var sfxName = string.Empty;
            switch (m_itemType)
            {
                case ItemType.Gold:
                // Gold and ActionPoint share the coin sound; item types not listed play no sound.
                case ItemType.ActionPoint:
                    sfxName = "Sfx_Common_Etc_SfxDropCoin_01";
                    break;
                case ItemType.Cash:
                    sfxName = "Sfx_Common_Etc_SfxDropCash_01";
                    break;
            }
            
            if (!string.IsNullOrEmpty(sfxName))
            {
                SfxFactory.LoadSfx(sfxName, transform.position);
            }

            // Only gold drops with a label prefab assigned show the amount, placed half a unit
            // above the drop.
            if(m_labelPrefeb != null && m_itemType == ItemType.Gold)
            {
                GameObject dummyGameObject = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy");
                if(dummyGameObject != null && (bool)dummyGameObject.GetComponent<BattleLabelDummy>())
                {
                    dummyGameObject.GetComponent<BattleLabelDummy>().Play(transform.position, BattleLabelDummy.BattleLabelEnum.Drop);
                }

                BattleLabelUI dropLabelUi = UIManager.Instance.LoadUIOnHudLayer<BattleLabelUI>(m_labelPrefeb);
                dropLabelUi.SetBattleLabelDummy(dummyGameObject);
                dropLabelUi.Play(m_amount.ToString(), transform.position + Vector3.up * 0.5f);
            }
        }

        private void Awake()
        {
            m_renderState = new ObjectRenderState(gameObject);
        }

        /// <summary>
        /// Attaches the tap handler here and detaches it in OnDisable, so taps are handled only
        /// while the component is enabled.
        /// </summary>
        private void OnEnable()
        {
            var _tapGesture = GetComponent<TapGesture>();
            if (_tapGesture != null)
            {
                _tapGesture.Tapped += OnTapped;
            }
        }

        private void OnDisable()
        {
            var _tapGesture = GetComponent<TapGesture>();
            if (_tapGesture != null)
            {
                _tapGesture.Tapped -= OnTapped;
            }
        }
    }
}
