/*
 * Collects feedback text from a touch-screen keyboard and sends it through GameClient.chat on
 * channel type 5. Clicking textbg opens a keyboard, Update reads and shortens its result into
 * mSzText, and enterBtn sends that text and clears it.
 */
using ObneTra;
using UnityEngine;

public class MobFeedbackBugUI : UiBase
{
	private TouchScreenKeyboard keyboard;
	private bool isClickDone = false;
	private UILabel mTextLabel;
	
	/// <summary>
	/// Weighted limit: characters above code 128 count 3, others count 1.
	/// </summary>
	int mMaxLength = 480;
	private string mSzText = string.Empty;
	
	private void Awake()
	{
		mFont = ObneTra.UIManager.Instance.MyFont;
		
		UILabel[] lables = gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in lables)
		{
			label.font = mFont;
			if (label.name == "text")
			{
				mTextLabel = label;
			}
		}
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();   
	}
	
    void OnGetChildrenMessage(GameObject obj)
    {
    	if(obj.name == "closeBtn")
    	{
    		ObneTra.UIManager.Instance.CloseUi(name);
    	}
    	else if (obj.name == "textbg")
    	{
    		if (keyboard != null)
    		{
    			keyboard.active = false;
    		}
    		isClickDone = false;
    		// Unlike the chat window, the keyboard opens empty rather than holding the current
    		// text.
    		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
    	}
    	else if (obj.name == "enterBtn")
    	{
    		// Empty text is not sent.
    		if (mSzText == string.Empty)
    		{
    			return;
    		}
    		ObneTra.GameClient.Instance.chat(5, mSzText);
    		if (keyboard != null)
    		{
    			keyboard.text = string.Empty;
    		}
    		mSzText = string.Empty;
    		mTextLabel.text = string.Empty;
    	}
    }
    
    
    /// <summary>
    /// Same weighted cut as the chat input with a limit of 480: for example, 160 characters that
    /// each count 3 fill it exactly, and the loop stops there.
    /// </summary>
    void Update()
    {
    	if (keyboard != null)
    	{
    		if(keyboard.done && !isClickDone)
    		{
    			isClickDone = true;
    			keyboard.active = false;
				mSzText = keyboard.text;
				
            	int nLength = 0;
            	int nIndex = 0;
            	foreach (char c in mSzText)
            	{
            		if (c > 128)
            		{
            			nLength += 3;
            		}
            		else
            		{
            			nLength += 1;
            		}
            		
            		++nIndex;
            		
            		if (nLength > mMaxLength)
            		{
            			nIndex -= 1;
            			break;
            		}
            		else if (nLength == mMaxLength)
            		{
            			break;
            		}
            	}
            	
            	mSzText = mSzText.Substring(0, nIndex); 
				mTextLabel.text = mSzText;
				// Clearing the reference means the result is read only once per keyboard.
				keyboard = null;
    		}
    	}
    }
}
