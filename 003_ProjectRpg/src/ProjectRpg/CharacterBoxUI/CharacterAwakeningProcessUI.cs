/*
 * Shows a before-and-after preview of awakening a character: the current character on the "before"
 * widgets and the character found through its AwakenChr id on the "after" widgets, with level,
 * rank and strengthen level carried over unchanged. SetupUI must run first, since it sets visit
 * mode and hands two text colours to every material entry. EnableUI then fills both sides and,
 * outside visit mode, the four material rows and the awaken button. The two model views follow
 * this panel's hide/unhide state, and DisableUI and closing release them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
	internal class CharacterAwakeningProcessUI : BaseUI
	{
		[SerializeField]
		private Image	m_beforeElementalTypeImage;
		[SerializeField]
		private Text	m_beforeLevelText;
		[SerializeField]
		private Text	m_beforeNameText;
		[SerializeField]
		private RankIconUI	m_beforeRankIconUI;
		[SerializeField]
		private Text	m_beforeStrengthenLevel;
		[SerializeField]
		private CharacterModelViewUI	m_beforeModelViewUI;

		[SerializeField]
		private Image	m_afterElementalTypeImage;
		[SerializeField]
		private Text	m_afterLevelText;
		[SerializeField]
		private Text	m_afterNameText;
		[SerializeField]
		private RankIconUI	m_afterRankIconUI;
		[SerializeField]
		private Text	m_afterStrengthenLevel;
		[SerializeField]
		private CharacterModelViewUI	m_afterModelViewUI;

		[SerializeField]
		private GameObject 	m_awakenMaterialUiObject;
		[SerializeField]
		private AwakenMaterialInfoUI []	m_awakenMaterialInfoUIs;
		[SerializeField]
		private Color []	m_materialTextColors;

		[SerializeField]
		private Button	m_awakenButton;


		/// <summary>
		/// Set only by SetupUI; when true, the material panel stays hidden and the awaken button's
		/// interactable state is left as it was.
		/// </summary>
		public bool		IsVisitMode {
			get;
			private set;
		}

		/// <summary>
		/// m_materialTextColors needs at least two entries, because its first and second colours go
		/// to every material entry.
		/// </summary>
		public void SetupUI(bool isVisitMode)
		{	
			IsVisitMode	= isVisitMode;
			foreach (AwakenMaterialInfoUI awakenMaterialInfoUI in m_awakenMaterialInfoUIs) {
				awakenMaterialInfoUI.SetupUI (m_materialTextColors [0], m_materialTextColors [1]);
			}
		}

		/// <summary>
		/// Calls base first, then cascades the hide to both model views so neither keeps rendering
		/// while the panel is hidden.
		/// </summary>
		public override void OnHideModelAndSfxInUI ()
		{
			base.OnHideModelAndSfxInUI ();

			m_beforeModelViewUI.OnHideModelAndSfxInUI ();
			m_afterModelViewUI.OnHideModelAndSfxInUI ();
		}

		public override void OnUnHideModelAndSfxInUI ()
		{
			base.OnUnHideModelAndSfxInUI ();

			m_beforeModelViewUI.OnUnHideModelAndSfxInUI ();
			m_afterModelViewUI.OnUnHideModelAndSfxInUI ();
		}

		/// <summary>
		/// The parent check copies the parent's hide state only when the two differ: for example, a
		/// hidden parent and a visible panel lead to OnHideModelAndSfxInUI, and matching states
		/// cause no call.
		/// </summary>
		public void EnableUI(GameCharacterInfo targetInfo, bool isCanAwakening, BaseUI parentUi)
		{
			SetActive (true);
			if (parentUi.IsHideModelAndSfx != IsHideModelAndSfx) {
				if (parentUi.IsHideModelAndSfx) {
					OnHideModelAndSfxInUI ();
				} else {
					OnUnHideModelAndSfxInUI ();
				}
			}

			// before Info setting
			m_beforeElementalTypeImage.gameObject.SetActive(true);
			m_beforeElementalTypeImage.sprite	= GameData.GetElementalIcon (GameData.GetElementType (targetInfo.CharacterData));
			m_beforeLevelText.text 				= targetInfo.Level.ToString();
			m_beforeNameText.text 				= Singleton<GameData>.Instance.GetString(targetInfo.CharacterData.Name);
 			m_beforeRankIconUI.RefreshCharRank (targetInfo.IsAwaken, targetInfo.Rank);
			// A strengthen level of 3 shows "+3"; 0 or below shows nothing.
			m_beforeStrengthenLevel.text		= targetInfo.StrengthenLevel > 0 ? string.Format ("+{0}", targetInfo.StrengthenLevel) : string.Empty;
			m_beforeModelViewUI.SetTargetInfo (targetInfo.CharacterData, null);

			// after Info setting
			CharacterData awakenCharacterData	= Singleton<GameData>.Instance.GetCharacterData(targetInfo.CharacterData.AwakenChr);
			// Logged and the rest of the setup is skipped if the lookup fails.
			if(awakenCharacterData == null) {
				DalnoTix.LogError("not found awaken character data : " + targetInfo.CharacterData.AwakenChr);
				return;
			}
			m_afterElementalTypeImage.gameObject.SetActive(true);
			m_afterElementalTypeImage.sprite	= GameData.GetElementalIcon (GameData.GetElementType (awakenCharacterData));
			m_afterLevelText.text 				= targetInfo.Level.ToString();
			m_afterNameText.text 				= Singleton<GameData>.Instance.GetString(awakenCharacterData.Name);
			// The after-side rank icon is always drawn as awakened, with the same rank as before.
			m_afterRankIconUI.RefreshCharRank (true, targetInfo.Rank);
			m_afterStrengthenLevel.text			= targetInfo.StrengthenLevel > 0 ? string.Format ("+{0}", targetInfo.StrengthenLevel) : string.Empty;
			m_afterModelViewUI.SetTargetInfo (awakenCharacterData, null);

			m_awakenMaterialUiObject.SetActive(!IsVisitMode);
			if (!IsVisitMode) {
				AwakenData pAwakenData = Singleton<GameData>.Instance.GetAwakenData (targetInfo.CharacterData.AwakenMaterial);
				// Rows 0 to 3 take material slots 01 to 04 in order, so m_awakenMaterialInfoUIs
				// needs at least four entries. Each row gets the required id, the required count
				// and the amount currently owned in the inventory.
				m_awakenMaterialInfoUIs [0].RefreshUI (pAwakenData.RequireAwakenMaterialId01, pAwakenData.AwakenMaterial01num, Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount (pAwakenData.RequireAwakenMaterialId01));
				m_awakenMaterialInfoUIs [1].RefreshUI (pAwakenData.RequireAwakenMaterialId02, pAwakenData.AwakenMaterial02num, Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount (pAwakenData.RequireAwakenMaterialId02));
				m_awakenMaterialInfoUIs [2].RefreshUI (pAwakenData.RequireAwakenMaterialId03, pAwakenData.AwakenMaterial03num, Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount (pAwakenData.RequireAwakenMaterialId03));
				m_awakenMaterialInfoUIs [3].RefreshUI (pAwakenData.RequireAwakenMaterialId04, pAwakenData.AwakenMaterial04num, Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount (pAwakenData.RequireAwakenMaterialId04));

				// Set only outside visit mode, so in visit mode the button keeps whatever state it
				// had.
				m_awakenButton.interactable	= isCanAwakening;
			}
		}

		/// <summary>
		/// Hides the models and effects before deactivating, so they do not stay shown after the
		/// panel turns off.
		/// </summary>
		public void DisableUI()
		{
			OnHideModelAndSfxInUI ();

			SetActive (false);
		}

		/// <summary>
		/// Releases both model views and every material entry after the base close.
		/// </summary>
		protected override void OnWillBeClosed()
		{	
			base.OnWillBeClosed();

			m_beforeModelViewUI.CloseUI ();
			m_afterModelViewUI.CloseUI ();

			foreach (AwakenMaterialInfoUI awakenMaterialInfoUI in m_awakenMaterialInfoUIs) {
				awakenMaterialInfoUI.CloseUI ();
			}
		}
	}
}
