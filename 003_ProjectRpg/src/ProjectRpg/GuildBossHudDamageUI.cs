/*
 * Shows a boss's total damage and replays a tween and an effect each time the total changes. It
 * stays inactive outside guild dungeons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildBossHudDamageUI : BaseUI
    {
        [SerializeField] private Text m_totalDamageText;
        [SerializeField] private DOTweenAnimation m_damageTwenner;
        [SerializeField] private GameObject m_effectObject;

        private int m_totalDamage;

        public override void Initialize()
        {
            base.Initialize();

            // Active only when the battle's world type is GuildDungeon, and the screen HUD checks
            // that active state before forwarding totals.
            SetActive(Singleton<BattleInfo>.Instance.WorldType == WorldType.GuildDungeon);
            SetTotalDamage(0);
        }

        public void RefreshBossTotalDamage(int totalDamage)
        {
            // An unchanged total neither rewrites the text nor replays the effect.
            if (m_totalDamage != totalDamage)
            {
                SetTotalDamage(totalDamage);
                RestartBossDamageEffect();
            }
        }

        private void SetTotalDamage(int totalDamage)
        {
            m_totalDamage = totalDamage;
            // N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 under a
            // culture that uses commas.
            m_totalDamageText.text = string.Format("{0:N0}", m_totalDamage);
        }

        private void RestartBossDamageEffect()
        {
            // Turning the object off first makes the next SetActive(true) a real re-enable even if
            // it was already active. The tween is rewound before the restart so it plays from its
            // beginning.
            if (m_effectObject.activeSelf)
            {
                m_effectObject.SetActive(false);
            }

            m_effectObject.SetActive(true);
            m_damageTwenner.DORewind();
            m_damageTwenner.DORestart();
        }
    }
}
