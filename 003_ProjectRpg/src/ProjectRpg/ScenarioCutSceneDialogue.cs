/*
 * Plays scenario dialogue, where a cutscene holds scenes and each scene holds events that set a
 * portrait in one of three slots, a speaker name and speech split on '|' into pages. PlayScene
 * resets the view and plays the scene's first event. OnClickNext first finishes a typing page,
 * then advances through pages, events and the next scene found by Id, and finally hides the object
 * and fires OnActionEndScenarioCutScene. m_isPlaying is shared between the typing coroutine and
 * OnClickNext. Both data objects are held through weak references.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace ProjectRpg
{
	public class ScenarioCutSceneDialogue : BaseUI
	{
        [SerializeField]
	    private RawImage m_bgImage;
		[SerializeField]
		private PortraitUI m_npc1PortraitUI;
	    [SerializeField]
	    private PortraitUI m_npc2PortraitUI;
	    [SerializeField]
	    private PortraitUI m_npc3PortraitUI;
	    [SerializeField]
	    private Text m_npc1Name;
		[SerializeField]
		private Text m_npcSpeach;
        [SerializeField] 
        private Text m_bossSpeach;
        [SerializeField]
        private GameObject m_descBg;

        [SerializeField] 
        private GameObject m_bossObject;
	    [SerializeField] 
        private GameObject m_normalObject;
		/// <summary>
		/// Delay in seconds between typing steps for non-English text; English advances one step
		/// per frame instead.
		/// </summary>
		private const float DialogeSpeed = 0.03f;
        /// <summary>
        /// Index of the next event to play, not the one on screen, since Play increments it after
        /// showing.
        /// </summary>
        private int m_eventIdx;
        private string[] m_dialogText;
        private bool m_isPlaying;
        /// <summary>
        /// Index of the next page of m_dialogText to show; it equals Length once the last page has
        /// started.
        /// </summary>
        private int m_textIndex;
        /// <summary>
        /// Anchored y of the speech box, captured on first load and restored for non-description
        /// events.
        /// </summary>
        private float m_speachPosY;
        private bool m_isboss;

        /// <summary>
        /// Caret placeholder in speech text that StartDialog replaces with the player's nickname.
        /// </summary>
        private static readonly string s_replaceUserName = '^'.ToString();
        
        private WeakReference<ScenarioCutSceneData> m_weakData =
            new WeakReference<ScenarioCutSceneData>(null);
        private WeakReference<ScenarioSceneData> m_weakSceneData =
            new WeakReference<ScenarioSceneData>(null);

        public Action OnActionEndScenarioCutScene;
	    
        public override void Initialize()
        {
            base.Initialize();
            m_npc1PortraitUI.Initialize();
            m_npc2PortraitUI.Initialize();
            m_npc3PortraitUI.Initialize();
            m_normalObject.SetActive(true);
            m_bossObject.SetActive(false);

            // Captured only on first load because Play later moves the box to y 0 for description
            // events, and a later capture could store that moved value.
            if (m_isFirstLoad)
            {
                RectTransform dialogoRt =
                    m_npcSpeach.transform.parent.GetComponent<RectTransform>();
                if(dialogoRt != null)
                {
                    m_speachPosY = dialogoRt.anchoredPosition.y;
                }
                m_isFirstLoad = false;
            }
        }

        public void SetData(ScenarioCutSceneData data)
        {
            m_weakData.Target = data;
        }

        public void PlayScene(ScenarioSceneData data)
        {
            m_weakSceneData.Target = data;
            ClearNpcImages();
            ClearNpcNames();
            m_npcSpeach.text = string.Empty;

            gameObject.SetActive(true);
            // A null background name is normalized so the checks below treat it like empty; "none"
            // in any letter case also hides the background.
            if (data.BgImage == null)
                data.BgImage = string.Empty;
            if (string.IsNullOrEmpty(data.BgImage) ||
                string.Compare(data.BgImage, "none", StringComparison.OrdinalIgnoreCase) == 0)
            {
                m_bgImage.gameObject.SetActive(false);
            }
            else
            {
                m_bgImage.texture = 
                    ResourceLoader.LoadAsset<Texture2D>(data.BgImage,
                        true);
                // Uses Unity's object-to-bool conversion, so a failed load hides the background
                // image.
                m_bgImage.gameObject.SetActive(m_bgImage.texture);
            }
            m_eventIdx = 0;
            Play();
        }

        private void ClearAll()
        {
        }

        private void Play()
        {
            // Past the last event, Play does nothing; OnClickNext checks IsEndEvent before calling
            // it.
            if (m_weakSceneData.Target.ArrayDatas.Length <= m_eventIdx)
                return;
            
            ScenarioEventData data = m_weakSceneData.Target.ArrayDatas[m_eventIdx];
            Play(data);
            m_eventIdx++;
        }

        private void Play(ScenarioEventData data)
        {
            m_isboss = data.IsBoss;
            m_bossObject.SetActive(m_isboss);
            m_normalObject.SetActive(!m_isboss);
            SetNpcImage(data);
            SetNpcName(data);
            SetNpcSpeach(data);

            if (m_descBg != null)
                m_descBg.SetActive(data.IsDesc);

            // Description events pin the speech box to y 0; other events return it to the stored
            // position.
            RectTransform dialogoRt = m_npcSpeach.transform.parent.GetComponent<RectTransform>();
            if (dialogoRt != null)
            {
                Vector2 anchoredPos = dialogoRt.anchoredPosition;
                anchoredPos.y = data.IsDesc ? 0 : m_speachPosY;

                dialogoRt.anchoredPosition = anchoredPos;
            }
        }

        private void SetNpcImage(ScenarioEventData data)
        {
		    string npcImage = data.NpcImage;
		    bool bActive = true;
            if (npcImage == null)
		        npcImage = string.Empty;
            else
                bActive = npcImage != "None";
            // Every slot is refreshed, either dimmed or cleared, before the current event's slot
            // is set. Only the speaking slot then gets full white, and SetAsLastSibling draws it
            // above the others.
            RefreshNpcImages();
            // A position type outside these three cases sets no portrait.
            switch(data.NpcPosType)
            {
                case ScenearioPosType.Left :
                    m_npc1PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd);
                    m_npc1PortraitUI.transform.SetAsLastSibling();
                    break;
                case ScenearioPosType.Middle :
                    m_npc2PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd);
                    m_npc2PortraitUI.transform.SetAsLastSibling();
                    break;
                case ScenearioPosType.Right :
                    m_npc3PortraitUI.SetPortrait(data.NpcImage, data.NpcEffect, data.IsAlphaEventOnEnd);
                    m_npc3PortraitUI.transform.SetAsLastSibling();
                    break;
            }
        }

        private void SetNpcName(ScenarioEventData data)
        {
            var npcName = Singleton<GameData>.Instance.GetString(data.NpcName);
		
		    ClearNpcNames();
		    SetNpcName(npcName, m_npc1Name);
        }

        private void SetNpcSpeach(ScenarioEventData data)
        {
            var speach = Singleton<GameData>.Instance.GetString(data.Speach);
            SetDialog(speach);
        }

        /// <summary>
        /// The name is first tried as a StringID enum name and looked up again; if parsing throws,
        /// for text that is no enum member, the text is shown as is.
        /// </summary>
        private void SetNpcName(string npcName, Text npcNameUI)
        {
            try
            {
                StringID convertedId = 
                    (StringID)Enum.Parse(typeof(StringID), npcName);
                npcNameUI.text =
                    Singleton<GameData>.Instance.
                        GetString(convertedId);
            }
            catch (Exception)
            {
                npcNameUI.text = npcName;
            }
            SetNpcNameActive(npcNameUI, true);
        }

        private void ClearNpcImages()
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

        private void ClearNpcNames()
        {
            SetNpcNameActive(m_npc1Name, false);
        }
        
        private void SetNpcNameActive(Text npcNameUI, bool bActive)
        {
            npcNameUI.transform.parent.gameObject.SetActive(bActive);
        }

        private void SetDialog(string speach)
        {
            // Stops any page still typing, so two coroutines never write to the same Text.
            StopAllCoroutines();
            m_textIndex = 0;
            m_npcSpeach.text = string.Empty;
            if (string.IsNullOrEmpty(speach))
            {
                m_dialogText = null;
                return;
            }
            // '|' separates pages: "Hi|Bye" becomes two pages, the first shown now and the second
            // on a later OnClickNext.
            m_dialogText = speach.Split('|');
            ShowDialog();
        }

        private void ShowDialog()
        {
            if (m_dialogText == null || m_dialogText.Length == 0)
            {
                return;
            }
            if (m_textIndex >= m_dialogText.Length)
            {
                StopAllCoroutines();
                return;
            }

            // m_textIndex advances after the coroutine starts, so IsDialogEnd is true as soon as
            // the last page begins typing.
            StartCoroutine(StartDialog(m_dialogText[m_textIndex]));
            m_textIndex++;
        }

        private IEnumerator StartDialog(string strdesc)
        {
            // An empty page, as in "A||B", starts no typing and leaves m_isPlaying false, so the
            // next click moves on.
            if (strdesc.Length > 0)
            {
                m_isPlaying = true;
                strdesc = strdesc.Replace(s_replaceUserName, Singleton<PlayerInfo>.Instance.Nickname);
                Text speachText = m_isboss ? m_bossSpeach : m_npcSpeach;
                DialogTextUpdater dialogTextUpdater = new DialogTextUpdater(speachText, strdesc);
                // isSkip stays true only when OnClickNext cleared m_isPlaying before UpdateText
                // reported completion; the full text is then written at once.
                bool isSkip = true;
                while (m_isPlaying)
                {
                    if (!dialogTextUpdater.UpdateText())
                    {
                        m_isPlaying = false;
                        isSkip = false;
                    }
                    if (LanguageInfo.LanguageType == GameLanguageType.English)
                    {
                        yield return null;
                    }
                    else
                    {
                        yield return new WaitForSeconds(DialogeSpeed);
                    }
                }

                if (isSkip)
                {
                    speachText.text = strdesc;
                    speachText.horizontalOverflow = HorizontalWrapMode.Wrap;
                }

                // 종료시처리
                m_isPlaying = false;
            }
        }

        private bool IsDialogEnd()
        {
            if (m_dialogText == null || m_dialogText.Length == 0)
            {
                return true;
            }
            if (m_dialogText.Length <= m_textIndex)
            {
                return true;
            }
            return false;
        }

        private bool IsEndEvent()
        {
            if(m_weakSceneData.Target.ArrayDatas.Length <= m_eventIdx)
            {
                return true;
            }
            return false;
        }

        private ScenarioSceneData GetNextScenarioSceneData(ScenarioCutSceneData scenarioData, ScenarioSceneData curSceneData)
        {
            if (scenarioData == null || scenarioData.ArrayDatas == null)
            {
                return null;
            }
            // Linear search that returns the scene right after the one whose Id matches
            // curSceneData, or null when that scene is last or not found.
            bool bNext = false;
            foreach(ScenarioSceneData data in scenarioData.ArrayDatas)
            {
                if (bNext == true)
                {
                    return data;
                }
                if (data.Id == curSceneData.Id)
                {
                    bNext = true;
                }
            }
            return null;
        }

        private void ScenarioCutSceneEnd()
        {
            StopAllCoroutines();
            // Only the cutscene reference is dropped; m_weakSceneData keeps its last target.
            m_weakData.Target = null;
            gameObject.SetActive(false);
            
            if (OnActionEndScenarioCutScene != null)
            {
                OnActionEndScenarioCutScene();
            }
        }

        /// <summary>
        /// Each click does one thing, checked in order: finish the typing page, show the next page,
        /// play the next event, start the next scene, or end.
        /// </summary>
        public void OnClickNext()
        {
            if (m_isPlaying == true)
            {   //스킵
                m_isPlaying = false;
                return;
            }
            if (IsDialogEnd() == true)
            {
                if (IsEndEvent() == false)
                {
                    Play();
                }
                else
                {
                    ScenarioSceneData nextScenarioSceneData = GetNextScenarioSceneData(m_weakData.Target, m_weakSceneData.Target);
                    if (nextScenarioSceneData == null)
                    {   //끝처리
                        ScenarioCutSceneEnd();
                    }
                    else
                    {
                        PlayScene(nextScenarioSceneData);
                    }
                }
            }
            else
            {
                ShowDialog();
            }
        }
    }
}
