/*
 * A scenario condition read from an XML UiState element. It checks whether a named UI is active in
 * the RuntimeLayer of UIManager (OpenUI) or not active (CloseUI). UiName is turned into a UI class
 * through a fixed table, so a UI missing from that table is logged as an error. The condition
 * keeps no state between checks and needs no controller.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using UnityEngine;


namespace ProjectRpg
{
    [Serializable]
    [XmlRoot(XmlElement)]
    public class ScenarioConditionUiState : ScenarioCondition
    {
        public enum UiState
        {
            OpenUI,
            CloseUI,
        }

        public const string XmlElement = "UiState";
       
        [XmlIgnore]
        public UiState State;

        [XmlAttribute("uiName")]
        public string UiName;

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
                // Numeric strings parse without error, so an undefined value is only logged;
                // CheckCondition then returns false for it.
                State = (UiState)Enum.Parse(State.GetType(), value);
                if (!Enum.IsDefined(State.GetType(), State))
                {
                    Debug.LogError("UiState( " + value + ") is not a valid value for " + State.GetType());
                }
            }
        }

        public override bool CheckCondition()
        {
            // For an unknown UiName the type is null, and that null is passed to IsActiveManagedUI
            // as it is.
            Type type = GetClassType();
            switch(State)
            {
                case UiState.OpenUI:
                    return UIManager.Instance.IsActiveManagedUI(UILayer.RuntimeLayer, type);

                case UiState.CloseUI:
                    return !UIManager.Instance.IsActiveManagedUI(UILayer.RuntimeLayer, type);
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match on the name; making a new UI usable from scenario XML needs
        /// a case here.
        /// </summary>
        private Type GetClassType()
        {
            switch(UiName)
            {
                case "ArenaUI":
                    return typeof(ArenaUI);

                case "ArenaDefenceUI":
                    return typeof(ArenaDefenceUI);

                case "SummonHeroUI":
                    return typeof(SummonHeroUI);

                case "CharacterBoxUI":
                    return typeof(CharacterBoxUI.CharacterBoxUI);

                case "EquipmentStrengthenUI":
                    return typeof(EquipmentStrengthenUI);

                case "TotalWorldMapUI":
                    return typeof(TotalWorldMapUI);

                case "WorldMapUI":
                    return typeof(WorldMapUI);

                case "WorldMapSelectDungeonInfoUI":
                    return typeof(WorldMapSelectDungeonInfoUI);

                case "SelectBattleCharacterUI":
                    return typeof(SelectBattleCharacterUI);

                case "SystemDialog":
                    return typeof(SystemDialog);
            }

            DalnoTix.LogError("failed  ScenarioConditionUiState : unknown ui name : " + UiName);
            return null;
        }
    }
}
