/*
 * Shows a still preview of the event being edited: the background, one NPC portrait at one of
 * three positions, a single name label and the speech text. Each setter handles one property and
 * is driven by the event editor's change events. The preview is therefore updated piece by piece
 * rather than from a whole event record.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioPreViewUI : UIBehaviour
	{
		[SerializeField] private RawImage			m_bgImage;
		[SerializeField] private RawImage			m_npc1Image;
		[SerializeField] private RawImage			m_npc2Image;
		[SerializeField] private RawImage			m_npc3Image;
		[SerializeField] private Text				m_npc1Name;
		[SerializeField] private Text				m_npcSpeach;
        [SerializeField] private GameObject         m_descBg;


		public void		SetBgImage( string bgName )
		{
            Texture2D texture = AssetBundles.AssetBundleManager.LoadAsset<Texture2D>( bgName );
			m_bgImage.texture = texture;
		}

		public void		SetNpcImageInPreview( string image, ScenearioPosType posType )
		{
			if( image == null )
				image = string.Empty;

			Texture2D texture = AssetBundles.AssetBundleManager.LoadAsset<Texture2D>( image );
			// Only one portrait shows at a time: all three are hidden before the one at posType is
			// filled.
			ClearNpcImages();
			switch( posType )
			{
				case ScenearioPosType.Left:
					SetNpcImage( m_npc1Image, texture );
					break;
				case ScenearioPosType.Middle:
					SetNpcImage( m_npc2Image, texture );
					break;
				case ScenearioPosType.Right:
					SetNpcImage( m_npc3Image, texture );
					break;
			}
		}

		public void		SetNpcNameInPreview( string npcName, ScenearioPosType posType )
		{
			if( npcName == null )
				npcName = string.Empty;

			// posType is not used; the name always goes to the single label.
			ClearNpcNames();
			SetNpcName( npcName, m_npc1Name );
		}

		public void		SetNpcSpeachInPreview( string npcSpeach )
		{
			// Unlike playback, text that is not a StringID name shows with a "Not Found StringID"
			// prefix instead of as typed.
			if( string.IsNullOrEmpty(npcSpeach) )
			{
				m_npcSpeach.text = string.Empty;
				return;
			}
			
			try
			{
				StringID npcSpeachID = (StringID)Enum.Parse( typeof(StringID), npcSpeach );
				m_npcSpeach.text = Singleton<GameData>.Instance.GetString(npcSpeachID);
			}
			catch( Exception )
			{
				m_npcSpeach.text = "Not Found StringID : " + npcSpeach; 
			}
		}

		public void		SetIsDesc( bool isDesc)
		{
			m_descBg.SetActive(isDesc);

            // Desc lifts the speech box's parent to y 100; otherwise it goes back to 0.
            int speachPosY = isDesc ? 100 : 0;
            RectTransform rtf = m_npcSpeach.transform.parent.GetComponent<RectTransform>();
			if(rtf != null)
            {
                Vector2 pos = rtf.anchoredPosition;
                pos.y = speachPosY;
                rtf.anchoredPosition = pos;
            }
		}

        public void     SetIsAlphaOnEnd(bool isAlphaOnEnd)
        {
        }

        public void SetIsBoss(bool isBoss)
        {
            m_descBg.SetActive(isBoss);

            // Boss lifts the box to y 200 in the preview. SetIsBoss(false) resets y to 0 and hides
            // the background even if desc is on.
            int speachPosY = isBoss ? 200 : 0;
            RectTransform rtf = m_npcSpeach.transform.parent.GetComponent<RectTransform>();
            if (rtf != null)
            {
                Vector2 pos = rtf.anchoredPosition;
                pos.y = speachPosY;
                rtf.anchoredPosition = pos;
            }
        }

		/// <summary>
		/// Hides all portraits and the name and clears the speech; the background and speech
		/// position stay as they were.
		/// </summary>
		public void		ResetPreviewUI()
		{
			ClearNpcImages();
			ClearNpcNames();
			m_npcSpeach.text = string.Empty;
		}




		private void	SetNpcImage( RawImage imageUI, Texture2D texture )
		{
			imageUI.texture = texture;
			imageUI.gameObject.SetActive( true );
		}

		private void	SetNpcName( string npcName, Text npcNameUI )
		{
			try
			{
				// The name text is tried as a StringID name and falls back to itself, so the label
				// is always shown.
				StringID npcID = (StringID)Enum.Parse( typeof(StringID), npcName );
				npcNameUI.text = Singleton<GameData>.Instance.GetString(npcID);
			}
			catch( Exception )
			{
				npcNameUI.text = npcName;
			}

			SetNpcNameActive( npcNameUI, true );
		}

		private void	SetNpcNameActive( Text npcNameUI, bool bActive )
		{
			npcNameUI.transform.parent.gameObject.SetActive( bActive );
		}

		private void	ClearNpcImages()
		{
			m_npc1Image.gameObject.SetActive( false );
			m_npc2Image.gameObject.SetActive( false );
			m_npc3Image.gameObject.SetActive( false );
		}

		private void	ClearNpcNames()
		{
			SetNpcNameActive( m_npc1Name, false );
		}


	}
}
