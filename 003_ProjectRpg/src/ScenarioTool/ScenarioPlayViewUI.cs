/*
 * Plays a scene in the tool. It shows the scene background, then steps through the scene's events
 * one click at a time. Each event sets a name, a portrait at one of three positions and typed-out
 * speech. Speech is split on '|' into pages. OnClickNext first advances through the pages, then
 * through the events, and after the last event asks DataManager for the scene that follows within
 * the scenario set by SetScenarioData. Play state lives in m_eventIdx, m_dialogText and
 * m_textIndex, and the typing coroutine is stopped before any new page starts.
 */
using System;
using System.Text;
using AssetBundles;
using ProjectRpg;
using UnityEngine;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioPlayViewUI : MonoBehaviour
	{
		[SerializeField] private RawImage							m_bgImage;
        [SerializeField] private PortraitUI                         m_npc1PortraitUI;
        [SerializeField] private PortraitUI                         m_npc2PortraitUI;
        [SerializeField] private PortraitUI                         m_npc3PortraitUI;
        [SerializeField] private Text							    m_npc1Name;
		[SerializeField] private Text							    m_npcSpeach;
        [SerializeField] private GameObject                         m_descBg;
        [SerializeField] private GameObject                         m_normalObj;

        /// <summary>
        /// Hold the current scenario and scene. SetScenarioData must be called before playback
        /// reaches the end of a scene, because the next-scene lookup uses it.
        /// </summary>
        private WeakReference<ScenarioDataInTool>		            m_weakScenarioData = new WeakReference<ScenarioDataInTool>(null);
		private WeakReference<ScenarioSceneDataInTool>	            m_weakData = new WeakReference<ScenarioSceneDataInTool>(null);
		/// <summary>
		/// Index of the next event to play, not the one on screen: Play shows event n and leaves
		/// n+1 here.
		/// </summary>
		private int					                                m_eventIdx = 0;
		private string[]			                                m_dialogText;
		private bool				                                m_isPlaying = false;
		private int					                                m_textIndex = 0;

        /// <summary>
        /// Placeholder character that is replaced in each typed page.
        /// </summary>
        private static readonly string s_replaceUserName = '^'.ToString();
        /// <summary>
        /// Reused by the typing coroutine and cleared at the start of each page.
        /// </summary>
        StringBuilder sb = new StringBuilder();


		public void		SetScenarioData( ScenarioDataInTool data )
		{
			m_weakScenarioData.Target = data;
		}

		public void		PlayScenario( ScenarioSceneDataInTool data )
		{
			Debug.Log( "PlayScene : #" + data.Id );
			ClearNpcImages();
            ClearNpcNames();
            m_npcSpeach.text = string.Empty;
            gameObject.SetActive( true );

			// A missing background name becomes empty before the asset lookup.
			if( data.BgImage==null )
				data.BgImage = string.Empty;

			m_bgImage.texture = AssetBundles.AssetBundleManager.LoadAsset<Texture2D>( data.BgImage );

			m_weakData.Target = data;

			// Resetting to 0 makes Play show the first event and leave the index at 1.
			m_eventIdx = 0;
			Play();
		}

		private void	ClearAll()
		{
		}

		private void	Play()
		{
			// Nothing happens past the last event; OnClickNext handles that case through
			// IsEndEvent.
			if( m_weakData.Target.ListDatas.Count <= m_eventIdx )
				return;

			ScenarioEventDatainTool eventData = m_weakData.Target.ListDatas[m_eventIdx];
			Play( eventData );

			m_eventIdx++;
		}

		/// <summary>
		/// Desc and boss events show the background object. The boss flag is set after the desc
		/// flag and overrides its text height (desc 100, boss 300, otherwise 0). Boss events show
		/// no portrait.
		/// </summary>
		private void	Play( ScenarioEventDatainTool data )
		{
            SetNpcName( data );
            SetNpcSpeach( data );

			m_descBg.SetActive(data.IsDesc || data.IsBoss);

            int speachPosY = 0;
            if (data.IsDesc)
            {
                speachPosY = 100;
            }

            if (data.IsBoss)
            {
                speachPosY = 300;
            }
            else
            {
                SetNpcImage( data );
            }

            // Normal-view objects are hidden for boss events, which also skip the portrait update
            // above.
            m_normalObj.SetActive(!data.IsBoss);


            // Moves the speech box's parent on y only and keeps its x.
            RectTransform rtf = m_npcSpeach.transform.parent.GetComponent<RectTransform>();
            if(rtf != null)
            {
                Vector2 pos = rtf.anchoredPosition;
                pos.y = speachPosY;
                rtf.anchoredPosition = pos;
            }
		}

		private void	SetNpcImage( ScenarioEventDatainTool data )
		{
			string originImageName = data.NpcImage;
			bool   isActive = true;

			if( originImageName==null )
				originImageName = string.Empty;
			else
				isActive = originImageName.Equals( "None" )==false;

            // All three portraits are refreshed before the one at the event's position gets the
            // new image, effect and end-alpha flag. A position outside the three cases sets none.
            RefreshNpcImages();
            switch(data.NpcPosType)
            {
                case ScenearioPosType.Left: m_npc1PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd); break;
                case ScenearioPosType.Middle: m_npc2PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd); break;
                case ScenearioPosType.Right: m_npc3PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd); break;
            }
        }

        private void SetNpcName( ScenarioEventDatainTool data )
        {
            // NpcName is resolved to text here, and that text goes through a second StringID parse
            // in the overload below.
            string npcName = Singleton<GameData>.Instance.GetString(data.NpcName);
            if (npcName == null)
                npcName = string.Empty;

            ClearNpcNames();
            SetNpcName(npcName, m_npc1Name);
        }

        private void SetNpcSpeach( ScenarioEventDatainTool data )
        {
            // The speech is first tried as a StringID name; a failed parse falls back to the raw
            // text, so "Hello" stays as typed. A null speech makes Enum.Parse throw, stays null
            // and ends up clearing the text.
            string setText = data.SetSpeach; 
            try
            {
                StringID id = (StringID)Enum.Parse(typeof(StringID), data.SetSpeach);
                setText = Singleton<GameData>.Instance.GetString(id);
            }
            catch (Exception)
            {
                setText = data.SetSpeach;
            }
            // 단순히 텍스트 세팅 하는 것과 다르게 타자 치는 효과가 들어가있다
            SetDialog( setText);
        }

        private void	SetNpcImage( RawImage imageUI, Texture2D texture, bool isActive )
		{
			imageUI.texture = texture;
			imageUI.gameObject.SetActive( isActive );
		}

		private void	SetNpcName( string npcName, Text npcNameUI )
		{
			try
			{
				StringID npcID = (StringID)Enum.Parse( typeof(StringID), npcName );
				npcNameUI.text = Singleton<GameData>.Instance.GetString(npcID);
			}
            catch (Exception)
			{
				npcNameUI.text = npcName;
			}

			SetNpcNameActive( npcNameUI, true );
		}

		private void	ClearNpcImages()
		{
			m_npc1PortraitUI.ClearUI();
            m_npc2PortraitUI.ClearUI();
            m_npc3PortraitUI.ClearUI();
		}

        private void RefreshNpcImages()
        {
            m_npc1PortraitUI.RefreshUI();
            m_npc2PortraitUI.RefreshUI();
            m_npc3PortraitUI.RefreshUI();
        }

        /// <summary>
        /// Only one name label exists, so clearing the names hides just its parent.
        /// </summary>
        private void	ClearNpcNames()
		{
			SetNpcNameActive( m_npc1Name, false );
		}

		private void	SetNpcNameActive( Text npcNameUI, bool bActive )
		{
			npcNameUI.transform.parent.gameObject.SetActive( bActive );
		}


		/// <summary>
		/// Stops any page still typing before resetting the page index. Null or empty speech clears
		/// the text and makes IsDialogEnd report the end.
		/// </summary>
		private void	SetDialog( string speach )
		{
			StopAllCoroutines();

			m_textIndex = 0;

			if( string.IsNullOrEmpty( speach ) )
			{
				m_npcSpeach.text = string.Empty;
				m_dialogText = null;
				return;
			}
				

			// For example, "Hi|Bye" gives two pages; ShowDialog types "Hi" and moves m_textIndex
			// to 1.
			m_dialogText = speach.Split('|');


			ShowDialog();
		}

		private void	ShowDialog()
		{
			if( m_dialogText.Length==0 )
				return;

			// Past the last page, nothing new starts.
			if( m_textIndex >= m_dialogText.Length )
			{
				StopAllCoroutines();
				return;
			}


			// Starting a page stops the previous one mid-typing, so a click during typing moves on
			// to the next page.
			StopAllCoroutines();
			StartCoroutine( StartDialog(m_dialogText[m_textIndex]) );

			m_textIndex++;
		}

		private System.Collections.IEnumerator StartDialog( string strdesc)
		{
			int stringIdx = 0;

			if( strdesc.Length >0 )
			{
				strdesc = strdesc.Replace(s_replaceUserName, "유저이름");

				m_isPlaying = true;
				sb.Length = 0;
				sb.EnsureCapacity(strdesc.Length);

				// One character is added every 0.03 seconds, so a 20-character page takes about
				// 0.6 seconds; the loop ends after the last character.
				while(m_isPlaying)
				{
					sb.Append(strdesc[stringIdx]);
					m_npcSpeach.text = sb.ToString();

					stringIdx++;

					if (strdesc.Length <= stringIdx)
					{
						m_isPlaying = false;
					}

					yield return new WaitForSeconds(0.03f);

				}

				// Puts the whole page in place once typing finishes.
				m_npcSpeach.text = strdesc;
				m_isPlaying = false;
			}
		}

		/// <summary>
		/// True once every page has been started; with two pages, that is when m_textIndex reaches
		/// 2.
		/// </summary>
		private bool IsDialogEnd()
		{
			if( m_dialogText==null || m_dialogText.Length==0 )
				return true;

			if( m_dialogText.Length <= m_textIndex )
				return true;
			return false;
		}

		private bool	IsEndEvent()
		{
			if( m_weakData.Target.ListDatas.Count <= m_eventIdx )
				return true;

			return false;
		}

		/// <summary>
		/// Each click shows the next page. Once the pages are used up it plays the next event, and
		/// after the last event it starts the next scene, or logs and stays put when there is none.
		/// </summary>
		public void		OnClickNext()
		{
			if( IsDialogEnd()==true )
			{
				if( IsEndEvent()==false )
				{
					Play();
				}
				else
				{
					var nextSceneData = Singleton<DataManager>.Instance.GetNextSceneData( m_weakScenarioData.Target, m_weakData.Target );
					if( nextSceneData==null )
					{
						Debug.Log("더이상 Scene이 없습니다.");
						return;
					}

					PlayScenario( nextSceneData );
				}
			}
			else
			{
				ShowDialog();
			}


		}

		/// <summary>
		/// Stops typing and drops the scene, so nothing else plays until PlayScenario runs again.
		/// </summary>
		public void		OnClickEnd()
		{
			StopAllCoroutines();
			m_weakData.Target = null;
			gameObject.SetActive( false );
		}


    }
}
