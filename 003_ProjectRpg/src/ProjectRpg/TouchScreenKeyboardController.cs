/*
 * Singleton that holds at most one Unity TouchScreenKeyboard at a time and reports its result
 * through a callback. The static opener refuses while quitting, in the editor, or while a keyboard
 * is already held. It then routes each TouchInputType to OpenKeyboard, using a NumberPad for
 * ChannelSelect and the Default keyboard for the other types, and stores the input type and the
 * callback. Update polls done every frame. InvokeActionAndCloseKeyboard calls the callback and
 * then clears the keyboard, the type and the callback, which frees the slot for the next open.
 * ForcedCancel takes the same path. When loading starts, the keyboard is only deactivated.
 */
using System;
using UnityEngine;


namespace ProjectRpg
{
	public class TouchScreenKeyboardController : Singleton<TouchScreenKeyboardController> 
	{
        /// <summary>
        /// Type of the keyboard currently open, reset to None after each close.
        /// </summary>
        [SerializeField]
        TouchInputType        m_touchInputType;

		TouchScreenKeyboard   m_touchScreenKeyboard;

		public TouchInputType TouchInputType      { get { return m_touchInputType; } }
		
		/// <summary>
		/// Arguments: whether input was canceled, which input type it was, and the entered text.
		/// </summary>
		Action<bool, TouchInputType ,string> OnActionDone;
		
		
		public static bool OpenTouchScreenKeyboard(TouchInputType intpuType, string placeholder, Action<bool, TouchInputType, string> actionDone) 
		{
			if(IsApplicationIsQuitting) return false;
			
			if(Application.isEditor)
			{
				DalnoTix.LogError("failed OpenTouchScreenKeyboard : 디바이스에서만 TouchScreenKeyboard 를 열수 있습니다.");
				return false;
			}

			// Only one keyboard is allowed. A second caller gets false, and the first caller's
			// callback is kept.
			if(Instance.m_touchScreenKeyboard != null)
			{
				DalnoTix.LogError("failed OpenChatInputKeyboard : already open.");
				return false;
			}
			
			
			switch(intpuType)
			{
			case TouchInputType.Nickname:  return Instance.OpenNicknameKeyboard(placeholder, actionDone);
                case TouchInputType.ChannelSelect: return Instance.OpenChaccelSelectKeyboard(placeholder, actionDone);
			case TouchInputType.ChatMessage:    return Instance.OpenChatMessageKeyboard(placeholder, actionDone);
			case TouchInputType.CharacterBoard: return Instance.OpenCharacterBoardKeyboard(placeholder, actionDone);
			case TouchInputType.GuildName:  	return Instance.OpenGuildNameKeyboard(placeholder, actionDone);
			case TouchInputType.GuildDesc:  	return Instance.OpenGuildDescKeyboard(placeholder, actionDone);
			}
			
			// Types with no case, such as None, are logged and rejected.
			DalnoTix.LogError("failed OpenTouchScreenKeyboard : " + intpuType);
			return false;

		}

		public static void ForcedCancel()
		{
			if(IsApplicationIsQuitting) return;

			if(Application.isEditor)
			{
				DalnoTix.LogError("failed ForcedCancel : 디바이스에서만 가능.");
				return;
			}
			
			if(Instance.m_touchScreenKeyboard == null) return;

			// Reported as canceled, but the text typed so far is still passed on.
			Instance.InvokeActionAndCloseKeyboard(true, Instance.m_touchScreenKeyboard.text);
		}
		
		
		bool OpenNicknameKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			return OpenKeyboard(TouchInputType.Nickname, TouchScreenKeyboardType.Default, placeholder, actionDone);
		}

        bool OpenChaccelSelectKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
        {
            return OpenKeyboard(TouchInputType.ChannelSelect, TouchScreenKeyboardType.NumberPad, placeholder, actionDone);
        }

        bool OpenChatMessageKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			return OpenKeyboard(TouchInputType.ChatMessage, TouchScreenKeyboardType.Default, placeholder, actionDone);
		}
		
		bool OpenCharacterBoardKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			return OpenKeyboard(TouchInputType.CharacterBoard, TouchScreenKeyboardType.Default, placeholder, actionDone);
		}
		
		bool OpenGuildNameKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			return OpenKeyboard(TouchInputType.GuildName, TouchScreenKeyboardType.Default, placeholder, actionDone);
		}
		
		bool OpenGuildDescKeyboard(string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			return OpenKeyboard(TouchInputType.GuildDesc, TouchScreenKeyboardType.Default, placeholder, actionDone);
		}
		
		
		bool OpenKeyboard(TouchInputType inputType, TouchScreenKeyboardType keyboardType, string placeholder, Action<bool, TouchInputType, string> actionDone)
		{
			// Opens with empty initial text, and with autocorrection, multiline, secure and alert
			// all off.
			m_touchScreenKeyboard = TouchScreenKeyboard.Open(string.Empty, keyboardType, false, false, false, false, placeholder);

			if (m_touchScreenKeyboard != null) 
			{
				m_touchInputType   = inputType;
				OnActionDone       = actionDone;
                
                // A keyboard that comes back inactive is switched on, and a warning is logged.
                if (m_touchScreenKeyboard.active == false)
                {
                    m_touchScreenKeyboard.active = true;
                    DalnoTix.LogWarning("OpenKeyboard : inputType(" + inputType + ") : active(false)");
                }
                else
                {
				    DalnoTix.Log("OpenKeyboard : inputType(" + inputType + ")");
				}
			}
			else
			{
				DalnoTix.LogError("failed OpenKeyboard : " + inputType);
			}

			// On failure no input type or callback is stored.
			return m_touchScreenKeyboard != null;
		}

		
		void InvokeActionAndCloseKeyboard(bool wasCanceled, string text)
		{
			// The callback runs while the keyboard is still held, so a keyboard opened from inside
			// the callback is refused. Only the following call is conditional; the clean-up below
			// always runs.
			if(OnActionDone != null)
			
			OnActionDone(wasCanceled, m_touchInputType, text);
			
			if(m_touchScreenKeyboard != null && m_touchScreenKeyboard.active)
				m_touchScreenKeyboard.active = false;
			
			m_touchInputType    = TouchInputType.None;
			m_touchScreenKeyboard = null;
			OnActionDone        = null;
		}


        /// <summary>
        /// Only the keyboard is deactivated; its reference and callback stay, so Update keeps
        /// polling it.
        /// </summary>
        void OnEventStartLoading()
        {
            if (m_touchScreenKeyboard != null)
            {
                m_touchScreenKeyboard.active = false;
            }
        }


        void OnEnable()
        {
            // Paired with OnDisable, which unsubscribes unless LoadingManager reports quitting.
            LoadingManager.Instance.OnActionStartLoading += OnEventStartLoading;
        }

        void OnDisable()
        {
            if (LoadingManager.IsApplicationIsQuitting == false)
            {
                LoadingManager.Instance.OnActionStartLoading -= OnEventStartLoading;
            }
        }


		void Update () 
		{
			// Nothing happens until a held keyboard reports done.
			if(m_touchScreenKeyboard == null || !m_touchScreenKeyboard.done) return;
			
			InvokeActionAndCloseKeyboard(m_touchScreenKeyboard.wasCanceled, m_touchScreenKeyboard.text);
		}
	}
}
