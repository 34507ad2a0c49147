/*
 * Shows a skip control that, when clicked or on back, opens a confirmation dialog and runs the
 * callback given to SetupUI only when the dialog's confirm action fires. Closing the UI drops the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace ProjectRpg
{
	public class BasicTutorialSkipUI : ManagedUI
	{
	    private Action OnActionClickSkipButton;
	    
		public void SetupUI(Action onActionClick)
		{
		    OnActionClickSkipButton = onActionClick;
		}

	    public void OnEventBackButton()
	    {
	        OnClickSkipButton();
	    }

	    public void OnClickSkipButton()
		{
		    string confirmMsg = Singleton<GameData>.Instance.
			GetString(StringID.UiPopupTutorialConfirm);
		    // The callback field is read when the dialog confirms, not when it opens, so if the UI
		    // closes in between, the field is null and nothing runs.
		    UIManager.Instance.OpenSystemErrorDialog(confirmMsg, 
		        () =>
		        {
		            if (OnActionClickSkipButton != null)
		            {
		                OnActionClickSkipButton();
		            }
		        }, null);
		}

	    protected override void OnWillBeClosed()
	    {
	        base.OnWillBeClosed();
	        OnActionClickSkipButton = null;
	    }
    }
}
