/*
 * Holds two inspector-edited lists of UI names, one for the village and one for the tutorial, and
 * gives them out as read-only collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ProjectRpg
{
    public class DontDestroyUIList : ScriptableObject
    {
        [Header("FILTER - l: DontdestroyVillageUI")]
        [SerializeField] private List<string> m_villageUINames = new List<string>();

        [Header("FILTER - l: DontdestroyTutorialUI")]
        [SerializeField] private List<string> m_tutorialUINames = new List<string>();

        //--------------------------------------------------------------------------
        public ReadOnlyCollection<string> VillageUINames { get { return m_villageUINames.AsReadOnly(); } }
        /// <summary>
        /// AsReadOnly wraps the serialized list itself, so edits to the asset show through, but
        /// callers cannot add or remove names.
        /// </summary>
        public ReadOnlyCollection<string> TutorialUINames { get { return m_tutorialUINames.AsReadOnly(); } }
    }
}
