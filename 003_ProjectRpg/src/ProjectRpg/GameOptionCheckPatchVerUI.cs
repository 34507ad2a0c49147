/*
 * Option panel that lists each asset bundle hash string from AssetBundleManager as a row in a
 * scroll view and shows how many there are. The rows are built once in Start, and OK hides the
 * panel.
 */
using UnityEngine.UI;

namespace ProjectRpg
{
	using System.Collections.Generic;
	
	using UnityEngine;
	using UnityEngine.EventSystems;
	using AssetBundles;

	public class GameOptionCheckPatchVerUI : UIBehaviour
	{
		private const string FileCount = "File Count : ";

		[SerializeField]
		private ScrollRect m_scrollRect = null;

		[SerializeField]
		private GameObject m_item = null;
		
		[SerializeField]
		private Text m_count = null;

		protected override void Start()
		{
			base.Start();
			SetPatchVer();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			gameObject.SetActive(false);
		}

		private void SetPatchVer()
		{
			var info = AssetBundleManager.GetAssetBundleHashInfos();
			if (info == null)
			{
				return;
			}

			// Copied to a list for its Count. The count covers every entry, including any whose
			// row failed to instantiate, so 3 entries give "File Count : 3".
			var list = new List<string>(info);

			foreach (var patchInfo in list)
			{
				var go = ResourceLoader.InstantiatePrefab(m_item, m_scrollRect.content, true);
				if (go == null)
				{
					continue;
				}

				var text = go.GetComponentInChildren<Text>();
				if (text != null)
				{
					text.text = patchInfo;
				}
			}

			m_count.text = $"{FileCount}{list.Count:N0}";
		}

		public void OnClickOk()
		{
			gameObject.SetActive(false);
		}
	}
}
