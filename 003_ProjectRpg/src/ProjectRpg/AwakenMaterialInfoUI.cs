/*
 * Shows one awakening material requirement as an icon and a "current/required" count, colored by
 * whether the player has enough. SetupUI must supply both colors before RefreshUI, because they
 * are not serialized and otherwise stay at the default all-zero color. A None ID, missing material
 * data or closing clears the icon and text.
 */
namespace ProjectRpg
{
	using UnityEngine;
	using UnityEngine.UI;

	public class AwakenMaterialInfoUI : BaseUI 
	{
		[SerializeField]
		private RawImage 		m_icon;

		[SerializeField]
		private Text 			m_amount;
		//소지하고 있는 양이 충족
		private Color			m_enoughColor;

		// 소지한 양이 부족
		private Color			m_notEnoughColor;


		public void SetupUI(Color enoughColor, Color notEnoughColor)
		{
			m_enoughColor 		= enoughColor;

			m_notEnoughColor 	= notEnoughColor;
		}

		public void RefreshUI(AwakenMaterialID id, int reqAount, int curAmount)
		{
			// The tooltip is bound before the None check, so even a cleared slot gets a tooltip
			// for the given ID.
			TooltipUtil.SetTooltip(gameObject, ItemType.AwakenMaterial, (int)id);
			if( AwakenMaterialID.None == id)
			{
				ResetUI();
				return;
			}

			var data = GameData.Instance.GetAwakenMaterialData(id);
			if( data != null)
			{
				m_icon.gameObject.SetActive(true);
				m_icon.texture 		= GameData.Instance.GetAwakenMaterialIcon(data);

				// Equal counts count as enough: 3/3 uses the enough color, 2/3 the not-enough
				// color.
				m_amount.color         = curAmount >= reqAount ? m_enoughColor : m_notEnoughColor;
				m_amount.text          = string.Format("{0}/{1}", curAmount, reqAount);
			}
			else
			{
				ResetUI();
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			ResetUI();
		}
		
		private void ResetUI()
		{
			m_icon.texture 		= null;
			m_icon.gameObject.SetActive(false);
			m_amount.text 		= string.Empty;
		}
	}
}
