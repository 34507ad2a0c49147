/*
 * Edits the event list of one scene. SetData binds a ScenarioSceneDataInTool, rebuilds one
 * ScenarioEventUI row per event and sets the background dropdowns from the scene. Adding, removing
 * and reordering rows are mirrored into the scene's ListDatas, and the dropdowns write the
 * background image and effect back into the bound scene. Row events and row selection are passed
 * outward through this class's own events, so listeners see the chosen event's NPC, image, speech
 * and flags. Initialize must run before SetData, since SetDropValue can only match options that
 * are already filled.
 */
namespace ScenarioTool
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    public class EventListUI : BaseListUI<ScenarioEventUI>
    {
        public ScenarioSceneDataInTool Data
        {
            get
            {
                return m_data;
            }
        }

        [SerializeField] private Dropdown m_bgNameDropdown;
        [SerializeField] private Dropdown m_bgEffectDropdown;

        private ScenarioSceneDataInTool m_data;

        public event Action<string>             OnActionSelectBg;
        public event Action<string, ScenearioPosType> OnActionSelectNpcImage;
        public event Action<string, ScenearioPosType> OnActionSelectNpcName;

        public event Action<string>             OnActionSetNpcSpeach;
        public event Action<bool>               OnActionSetIsDesc;
        public event Action<bool>               OnActionSetIsAlphaOnEnd;
        public event Action<bool>               OnActionSetIsBoss;

        public void Initialize()
        {
            this.InitEventUI();
        }

        public void SetData(ScenarioSceneDataInTool data)
        {
            this.m_data = data;

            // Rows are rebuilt from scratch, so every child of the content is destroyed first.
            this.ClearAll();

            foreach(var eventData in this.m_data.ListDatas)
            {
                // Keys come from the stored event Ids rather than list positions; RefreshSlotIndex
                // later renumbers them by order.
                int key = eventData.Id;
                ScenarioEventUI eventUI = this.AddListItem(key);
                if (eventUI != null)
                {
                    eventUI.OnActionSelectItem += this.SelectEventItem;
                    eventUI.OnActionSelectNpcImage += this.SelectNpcImage;
                    eventUI.OnActionSelectNpcName += this.SelectNpcName;
                    eventUI.OnActionSetNpcSpeach += this.SetNpcSpeach;
                    eventUI.OnActionSetIsDesc += this.SetIsDesc;
                    eventUI.OnActionSetIsAlphaOnEnd += this.SetIsAlphaOnEnd;
                    eventUI.OnActionSetIsBoss += this.SetIsBoss;
                    eventUI.SetData(eventData);
                    eventUI.SetIndex(key);
                    // Each row is switched on as it joins the group, so the group ends with the
                    // last row on.
                    eventUI.SetToggleGroup(this.m_toggleGroup);
                }
            }

            // These calls run after m_data is set, so on a match the change handlers write the
            // same values back into this scene, and the background handler raises
            // OnActionSelectBg.
            this.SetDropValue(this.m_bgNameDropdown, data.BgImage);
            this.SetDropValue(this.m_bgEffectDropdown, data.BgEffect.ToString());
        }

        public void OnClickMoveUp()
        {
            ScenarioEventUI target = this.GetListItem(m_selectedItemIndex);

            if (target == null)
            {
                return;
            }

            var targetIndex = target.transform.GetSiblingIndex();
            targetIndex--;

            // The index is clamped at 0, so moving the first row up leaves it in place.
            if (targetIndex < 0)
            {
                targetIndex = 0;
            }

            target.transform.SetSiblingIndex(targetIndex);

            // Keys are reassigned by the new sibling order, and then the data list is sorted
            // ascending by Id; List.Sort is not stable, so events with equal Ids may change
            // places.
            this.RefreshSlotIndex();
            this.m_data.ListDatas.Sort(delegate (ScenarioEventDatainTool data1, ScenarioEventDatainTool data2)
            {
                return data1.Id.CompareTo(data2.Id);
            });
            
            // Because this class keeps GetAddIndex at 0, the key of sibling position n is n + 1.
            // Example: a row at position 2 moved up lands at position 1 and is selected as key 2.
            this.m_selectedItemIndex = (targetIndex + 1);
        }

        public void OnClickMoveDown()
        {
            ScenarioEventUI target = this.GetListItem(m_selectedItemIndex);

            if (target == null)
            {
                return;
            }

            var targetIndex = target.transform.GetSiblingIndex();
            targetIndex++;

            // The index is clamped to the last position, so the bottom row stays put.
            if (targetIndex >= this.m_itemList.Count)
            {
                targetIndex = this.m_itemList.Count - 1;
            }

            target.transform.SetSiblingIndex(targetIndex);

            this.RefreshSlotIndex();
            this.m_data.ListDatas.Sort(delegate (ScenarioEventDatainTool data1, ScenarioEventDatainTool data2)
            {
                return data1.Id.CompareTo(data2.Id);
            });

            this.m_selectedItemIndex = (targetIndex + 1);
        }

        protected override ScenarioEventUI AddNewList()
        {
            // Without a bound scene no row or event is created; a message is logged and null is
            // returned.
            if (this.m_data == null)
            {
                Debug.Log("시나리오 씬을 선택 하세요");
                return null;
            }

            return base.AddNewList();
        }

        private void InitEventUI()
        {
            this.InitDropList(this.m_bgNameDropdown
                , DataManager.Instance.GetBgNames()
                , OnNameDropValueChanged
                );

            this.InitDropList(this.m_bgEffectDropdown
                , Enum.GetNames(typeof(BgEffect))
                , OnNameEffectDropValueChanged
                );
        }

        /// <summary>
        /// The options are replaced with the given names, the handler is added as a listener, and
        /// the selection resets to the first option.
        /// </summary>
        private void InitDropList(Dropdown dropdown, IEnumerable<string> names, UnityEngine.Events.UnityAction<int> Action)
        {
            dropdown.options.Clear();
            foreach(var name in names)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(name);
                dropdown.options.Add(option);
            }

            dropdown.onValueChanged.AddListener(Action);
            dropdown.value = 0;
        }

        protected override void SelectEventItem(int index)
        {
            base.SelectEventItem(index);

            // An unknown key still updates the stored selection through the base call but pushes
            // nothing out.
            ScenarioEventUI item = this.GetListItem(index);

            if (item == null)
            {
                return;
            }

            // Pushes the chosen event's NPC name and its position, its image and that position,
            // its speech and its description flag to this list's listeners.
            this.SelectNpcName(item.Data.SetNpcName, item.Data.NamePosType);
            this.SelectNpcImage(item.Data.NpcImage, item.Data.NpcPosType);
            this.SetNpcSpeach(item.Data.SetSpeach);
            this.SetIsDesc(item.Data.IsDesc);
        }

        protected override void SetNewItemData(ScenarioEventUI itemUI)
        {
            // The new event is appended to the scene before the row binds to it, so a row added at
            // the end lines up with the data list's last element.
            ScenarioEventDatainTool data = new ScenarioEventDatainTool();
            this.m_data.ListDatas.Add(data);

            itemUI.OnActionSelectNpcImage += this.SelectNpcImage;
            itemUI.OnActionSelectNpcName += this.SelectNpcName;
            itemUI.OnActionSetNpcSpeach += this.SetNpcSpeach;
            itemUI.OnActionSetIsDesc += this.SetIsDesc;

            itemUI.SetData(data);
        }

        protected override bool RemoveListItem(int key)
        {
            // The event is taken out of the scene first, while the row that holds it still exists;
            // an unknown key leaves the data untouched and the base returns false.
            if (this.m_itemDictionary.TryGetValue(key, out ScenarioEventUI slot))
            {
                this.m_data.ListDatas.Remove(slot.Data);
            }

            return base.RemoveListItem(key);
        }

        private void SetDropValue(Dropdown dropdown, string value)
        {
            // -1 is clamped to 0 by Dropdown, so a value with no match shows the first option
            // without firing a change event.
            dropdown.SetValueWithoutNotify(-1);
            if (dropdown.options.Count == 0)
            {
                return;
            }

            // On a match the value is set silently and the change handler is invoked by hand, so
            // listeners run once. With no match none run, and the bound scene keeps its old value.
            for (int i = 0; i < dropdown.options.Count; i++)
            {
                Dropdown.OptionData op = dropdown.options[i];
                if (op.text == value)
                {
                    dropdown.SetValueWithoutNotify(i);
                    dropdown.onValueChanged.Invoke(i);
                    break;
                }
            }

        }

        /// <summary>
        /// Each relay below forwards only when something is subscribed.
        /// </summary>
        private void SelectNpcImage(string npcImage, ScenearioPosType type)
        {
            if (this.OnActionSelectNpcImage != null)
            {
                this.OnActionSelectNpcImage(npcImage, type);
            }
        }

        private void SelectNpcName(string npcName, ScenearioPosType type)
        {
            if (this.OnActionSelectNpcName != null)
            {
                this.OnActionSelectNpcName(npcName, type);
            }
        }

        private void SetNpcSpeach(string npcSpeach)
        {
            if (this.OnActionSetNpcSpeach != null)
            {
                this.OnActionSetNpcSpeach(npcSpeach);
            }
        }

        private void SetIsDesc(bool isMonologue)
        {
            if (this.OnActionSetIsDesc != null)
            {
                this.OnActionSetIsDesc(isMonologue);
            }
        }

        private void SetIsAlphaOnEnd(bool isAlphaOnEnd)
        {
            if (this.OnActionSetIsAlphaOnEnd != null)
            {
                this.OnActionSetIsAlphaOnEnd(isAlphaOnEnd);
            }
        }

        private void SetIsBoss(bool isBoss)
        {
            if (this.OnActionSetIsBoss != null)
            {
                this.OnActionSetIsBoss(isBoss);
            }
        }

        public void OnNameDropValueChanged(int index)
        {
            Dropdown.OptionData OData = this.m_bgNameDropdown.options[index];

            // The chosen name is written into the bound scene, if there is one, and
            // OnActionSelectBg is raised even when no scene is bound.
            if (this.m_data != null)
            {
                this.m_data.BgImage = OData.text;
            }

            if (this.OnActionSelectBg != null)
            {
                this.OnActionSelectBg(OData.text);
            }
        }

        public void OnNameEffectDropValueChanged(int index)
        {
            Dropdown.OptionData OData = this.m_bgEffectDropdown.options[index];

            if (this.m_data != null)
            {
                // The options are the BgEffect names set in InitDropList, so parsing the text maps
                // back to the enum value.
                this.m_data.BgEffect = (BgEffect)Enum.Parse(typeof(BgEffect), OData.text);
            }
        }
    }
}
