/*
 * One entry of a simple drop-down list, holding an index, a label and an optional image. A click
 * raises OnActionClickItem with the stored Index, which SimpleDropDownUI uses to select the entry.
 * Only the SetData overloads that take an index set it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SimpleDropDownItemUI : MonoBehaviour
    {
        /// <summary>
        /// Position in the owning list; the text-only SetData leaves it unchanged.
        /// </summary>
        public int Index;

        [SerializeField] private Button m_itemButton;
        [SerializeField] private Text m_itemText;
        [SerializeField] private Image m_itemImage;

        public string ItemText
        {
            get
            {
                return m_itemText.text;
            }
        }

        public Sprite ItemImage
        {
            get
            {
                // Entries without an image component report no image, so the drop-down hides its
                // selected image for them.
                if (m_itemImage == null)
                {
                    return null;
                }
                return m_itemImage.sprite;
            }
        }

        public event Action<int> OnActionClickItem;

        public void SetData(int index, string text)
        {
            Index = index;
            m_itemText.text = text;
        }

        public void SetData(string text)
        {
            m_itemText.text = text;
        }

        public void SetData(int index, string text, Sprite itemImage)
        {
            Index = index;
            m_itemText.text = text;
            // A null sprite hides the image object rather than showing an empty image.
            m_itemImage.gameObject.SetActive(itemImage != null);
            m_itemImage.sprite = itemImage;
        }

        public void OnClickItem()
        {
            if (OnActionClickItem != null)
            {
                OnActionClickItem(Index);
            }
        }
		
        public void RefreshFontString()
        {
	        // Does nothing on entries that have no LocalizationFontComponent.
	        LocalizationFontComponent locFontComp = gameObject.GetComponent<LocalizationFontComponent>();
	        if (locFontComp != null)
	        {
				locFontComp.RefreshFontAsset(true);
	        }
        }
    }
}
