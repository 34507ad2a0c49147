/*
 * Hidden on initialize. SetupUI shows it and prints the guild dungeon damage from BattleInfo with
 * group separators, for example 1234567 as "1,234,567".
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildDungeonResultUI : BaseUI
    {
        [SerializeField] private Text m_damageScoreText;

        public override void Initialize()
        {
            base.Initialize();
            SetActive(false);
        }

        public void SetupUI()
        {
            SetActive(true);
            m_damageScoreText.text = string.Format("{0:N0}", Singleton<BattleInfo>.Instance.GuildDungeonBattleInfo.Damage);
        }

    }
}
