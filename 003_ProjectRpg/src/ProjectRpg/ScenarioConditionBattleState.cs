/*
 * A scenario condition read from an XML BattleState element. It is true when the controller's
 * current battle state equals State. For StartStage and PlayerTurnReady, a nonzero Stage also has
 * to match the current stage. Initialize must supply the controller before CheckCondition or
 * Execute is called, and Reset clears it again.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace ProjectRpg
{
    [Serializable]
    [XmlRoot(XmlElement)]
    public class ScenarioConditionBattleState : ScenarioCondition
    {
        public enum BattleState
        {
            None = 0,

            StartStage = 1, // ステージ開始
            PlayerTurnReady = 2,    // プレイヤーターン準備
            BattleClear = 3,        // バトルクリアー

            ReadySummon = 4,        // 援軍の準備
        }

        public const string XmlElement = "BattleState";

        /// <summary>
        /// Filled only through SetState, because the XML attribute carries the enum name as a
        /// string.
        /// </summary>
        [XmlIgnore]
        public BattleState State;

        /// <summary>
        /// 0 の時はチェック無し
        /// </summary>
        [XmlAttribute("stage")]
        public int Stage;

        [XmlAttribute("isPause")]
        public bool IsPause;

        public override string ElementName
        {
            get { return XmlElement; }
        }

        [Obsolete("only this is used for xml-serialize.")]
        [XmlAttribute("state")]
        public string SetState
        {
            get { return State.ToString(); }
            set
            {
                // Enum.Parse throws on an unknown name but accepts a numeric string even when no
                // member has that value; e.g. "7" parses, and the check below logs it.
                State = (BattleState)Enum.Parse(State.GetType(), value);
                if (!Enum.IsDefined(State.GetType(), State))
                {
                    Debug.LogError("BattleState( " + value + ") is not a valid value for " + State.GetType());
                }
            }
        }

        private ScenarioActController m_controller;

        public override void Initialize(ScenarioActController controller)
        {
            m_controller = controller;
        }

        public override bool CheckCondition()
        {
            bool res = (State == m_controller.CurrentBattleState);
            if (State == BattleState.StartStage ||
                State == BattleState.PlayerTurnReady)
            {
                if (res == true)
                {
                    // 現状あんまり意味は無いですが、とりあえず。。
                    if (Stage > 0)
                    {
                        // The controller's parameter is one less than the stage number: parameter
                        // 0 matches Stage 1.
                        int currentStage = m_controller.CurrentBattleStateParam + 1;
                        res = (Stage == currentStage);
                    }
                }
            }
            return res;
        }

        public override void Execute()
        {
            if (IsPause == true)
            {
                // Execute pauses the battle only when isPause is set; otherwise it does nothing.
                m_controller.PauseBattleProcess(true);
            }
        }

        public override void Reset()
        {
            m_controller = null;
        }
    }
}
