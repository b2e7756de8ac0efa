/*
 * Drives a chat window with five channel tabs, a player-info popup, a friend list and a
 * touch-screen keyboard for typing. Awake builds the tab lists and a shared chat layout held by
 * MobChatManager, which SetChannel and CloseWindow then refresh and clear. Button clicks arrive
 * through OnGetChildrenMessage, which switches channels, opens the keyboard, sends text through
 * GameClient or acts on the selected player. The keyboard result is read in Update, cut to a
 * weighted length and kept in mSzText until the send button uses it.
 */
using System;
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

public class MobChatUI : UiBase
{
	public GameObject mTextField;
	public GameObject mChat;
	public UILabel mChannelLabel;
	public UILabel mPlayerInfoLabel;
	
	public UISprite mWorldChannel;
	public UISprite mFriendChannel;
	public UISprite mTongChannel;
	public UISprite mSystemChannel;
	public UISprite mActChannel;
	
	/// <summary>
	/// Tab sprites in channel-index order 0 to 4, so index i in SetChannel is channel i.
	/// </summary>
	private List<UISprite> mChannelSprite = new List<UISprite>();
	/// <summary>
	/// Display names in the same channel-index order as mChannelSprite.
	/// </summary>
	private List<string> mChannelString = new List<string>();
	
	public GameObject mPlayerInfoUI;
	
	// 好友相关.....
	public GameObject mFriendUI;
	public UILabel mFriendInfoLabel;
	public GameObject mFriendElement;
	public UIGrid mGrid;
	public MobUITauch mTauch;
	
	
	/// <summary>
	/// Set to -1 here and never changed in this class.
	/// </summary>
	public int mMaxFriendNum = -1;
	/// <summary>
	/// Index of the friend row last clicked, parsed from the row's object name.
	/// </summary>
	private int mCurSelNum = -1;
	// 好友相关.....
	
	private string mSzText = string.Empty;
	private UILabel mTextLabel;
	
	private Vector3 mSelPos = new Vector3(-2, 2, -1);
	private Vector3 mUnSelPos = new Vector3(-2, 7, -1);
	
	/// <summary>
	/// Weighted length limit used by Update, where characters above code 128 count as 3.
	/// </summary>
	private int mMaxLength = 120;
	
	Vector3 mUpPos = new Vector3(0, 340, -300);
	Vector3 mOrgPos = new Vector3(0, 0, -300);
	
	string mSelPlayerName = string.Empty;
	int mSelPlayerIndex = -1;
	
	int mSelPlayerLevel = -1;
	int mSelPlayerVipLevel = -1;
	public List<PlayerFriendInfo> mOnlineList;
	public List<PlayerFriendInfo> mFriendList;
	private void Awake()
	{
		mFont = ObneTra.UIManager.Instance.MyFont;
		
		// Every child label gets the shared font; the one named "text" becomes the input display.
		UILabel[] lables = gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in lables)
		{
			label.font = mFont;
			if (label.name == "text")
			{
				mTextLabel = label;
			}
		}
		
		mChannelSprite.Add(mWorldChannel);
		mChannelSprite.Add(mFriendChannel);
		mChannelSprite.Add(mTongChannel);
		mChannelSprite.Add(mSystemChannel);
		mChannelSprite.Add(mActChannel);
		
		mChannelString.Add("世界频道");
		mChannelString.Add("密聊频道");
		mChannelString.Add("公会频道");
		mChannelString.Add("系统频道");
		mChannelString.Add("活动频道");
		
		// The layout is owned by MobChatManager, so it is created once here and cleared on every
		// close.
		ObneTra.MobChatManager.Instance.mChatUiChatLayout = new NGUILayout(mChat, new Rect(0, 10, 640, 392));
		ObneTra.MobChatManager.Instance.mChatUiChatLayout.SetMaxSize(30);
		ObneTra.MobChatManager.Instance.mChatUiChatLayout.SetDownToward();
		ObneTra.MobChatManager.Instance.mChatUiChatLayout.SetAutoScroll();
		ObneTra.MobChatManager.Instance.mChatUiChatLayout.isChatUI = true;
	}
	
	/// <summary>
	/// nChannel must be 0 to 4, because it indexes both five-entry lists. The choice is stored in
	/// MobChatManager first, since the chat refresh at the end reads it from there.
	/// </summary>
	public void SetChannel(int nChannel)
	{
		ObneTra.MobChatManager.Instance.mCurSelChannel = nChannel;
		for (int i = 0; i < mChannelSprite.Count; i++)
		{
			if (i == ObneTra.MobChatManager.Instance.mCurSelChannel)
			{
				mChannelSprite[i].spriteName = "Mob_Chat_Tag_Sel";
				mChannelSprite[i].transform.localPosition = mSelPos;
			}
			else
			{
				mChannelSprite[i].spriteName = "Mob_Chat_Tag_UnSel";
				mChannelSprite[i].transform.localPosition = mUnSelPos;
			}
			
			mChannelSprite[i].MakePixelPerfect();
		}
		
		// Channel 1 is private chat and shows the chosen partner's name instead of a channel name;
		// with no partner it shows a prompt.
		if (nChannel == 1)
		{
			if (ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer == string.Empty)
			{
				mChannelLabel.text = "[e5f3f2]选择密聊玩家";
			}
			else
			{
				mChannelLabel.text = ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer;
				
			}
		}
		else
		{
			mChannelLabel.text = "[e5f3f2]当前:[-][ffd130]" + mChannelString[nChannel];
		}
		
		ObneTra.MobChatManager.Instance.updateTotalChatUiChat();
	}
	
	public override void OpenWindow()
	{
		mSzText = string.Empty;
		mTextLabel.text = string.Empty;
		base.OpenWindow();
		// The flag is cleared after use, so only the open that follows a friend-UI request starts
		// in private chat; later opens start in channel 0.
		if (ObneTra.MobChatManager.Instance.isFromFriendUI == false)
		{
			SetChannel(0);
		}
		else
		{
			ObneTra.MobChatManager.Instance.isFromFriendUI = false;
			SetChannel(1);
		}
		
		mPlayerInfoUI.SetActiveRecursively(false);
		mFriendUI.SetActiveRecursively(false);
	}
	
	public override void CloseWindow()
	{
		ObneTra.MobChatManager.Instance.mChatUiChatLayout.ClearLayout();
		base.CloseWindow();
	}
	
	/// <summary>
	/// Hides the popup, then fills it and shows it again at height posy, keeping its z. The name is
	/// stored with '&lt;' and '&gt;' removed, and chatBtn, addFriendBtn and addTongBtn act on that
	/// stored name.
	/// </summary>
	public void ActivePlayerInfoUI(string playerName, int playerIndex, int nLevel, int nVipLevel, float posy)
	{
		mPlayerInfoUI.SetActiveRecursively(false);
		mSelPlayerIndex = playerIndex;
		mSelPlayerLevel = nLevel;
		mSelPlayerVipLevel = nVipLevel;
		playerName = playerName.Replace("<", string.Empty);
		playerName = playerName.Replace(">", string.Empty);
		string szVipText = "[ffd130]" + playerName + "[-]\n[ffd130]" + nLevel.ToString() + "[-][e5f3f2]级[-]";
		
		// The VIP suffix is added only for levels above zero.
		if (nVipLevel > 0)
		{
			szVipText += "[ff7f32]<VIP" + nVipLevel.ToString() + ">";
		}
		
		mSelPlayerName = playerName;
		mPlayerInfoLabel.text = szVipText;
		mPlayerInfoUI.transform.localPosition = new Vector3(0, posy, mPlayerInfoUI.transform.localPosition.z);
		mPlayerInfoUI.SetActiveRecursively(true);
	}
	
	public void ActiveFriendUI()
	{
		mFriendUI.SetActiveRecursively(true);
		mFriendElement.SetActiveRecursively(false);
		// The grid is rebuilt from the inactive template each time, so earlier rows do not pile
		// up.
		mGrid.ClearActivedChild();
		
		string szFriendInfo = "[e5f3f2]好友列表\n";
		szFriendInfo += "[e5f3f2](在线[-][ffd130]" + mOnlineList.Count.ToString() + "[-][e5f3f2])";
		mFriendInfoLabel.text = szFriendInfo;
        
		for (int i = 0; i < mFriendList.Count; ++i)
		{
			PlayerFriendInfo info = mFriendList[i];
			// Each row is named by its list index; FriendChatBtn parses that name back to find the
			// friend.
			GameObject obj = mGrid.AddChildFromTemplate(mFriendElement, i.ToString(), true);
			UILabel[] lables = obj.GetComponentsInChildren<UILabel>();
			foreach(UILabel lable in lables)
			{
				if (lable.name == "NameLabel")
				{
					lable.text = info.mName;
				}
				else if (lable.name == "Joblabel")
				{
					lable.text = "[ffd130]" + ObneTra.LoadData.Instance.m_sShipTypeName[(int)info.mJob];
				}
				else if (lable.name == "LvLabel")
				{
					lable.text = "[ffd130]" + info.mLevel.ToString() + "[-][e5f3f2]级";
				}
				else if (lable.name == "StateLabel")
				{
					if (info.mIsOnline == true)
					{
						lable.text = "[e5f3f2]状态:[-][ffd130]在线";
					}
					else
					{
						lable.text = "[e5f3f2]状态:[-][ffd130]离线";
					}
				}
			}
		}
		mGrid.Reposition();
		// Rounds up to pages of five rows: 11 friends give (11+4)/5 = 3 pages, and 0 friends give
		// 0.
		mTauch.mPageCount = (mFriendList.Count + 4) / 5;
	}
	
	public void OnGetChildrenMessage(GameObject childObj)
	{
		if (childObj == null)
		{
			return;
		}
       	
    	string szButtonName = childObj.name;
    	switch (szButtonName)
    	{
    	case "closeBtn":
    		ObneTra.UIManager.Instance.CloseUi(name);
    		break;
    	
    	case "textbg":
    		{			
    			int curChannel = ObneTra.MobChatManager.Instance.mCurSelChannel;
    			// Channel 3 (system) takes no input, so no keyboard opens.
    			if (curChannel == 3)
    			{
    				return;
    			}
    			if (keyboard != null)
    			{
    				keyboard.active = false;
    			}
   				// The keyboard starts with the text already shown, and isClickDone is reset so
   				// Update reads this keyboard's result.
   				keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
    			keyboard.text = mTextLabel.text;
    			isClickDone = false;
    		}
    		break;
    	
    	case "enterBtn":
    		{    	
    			// Maps the tab to the channel type sent to the server: 0 and 1 send 0, 2 sends 2,
    			// 4 sends 1, and 3 stays -1, so nothing is sent.
    			int nChannelType = -1;
    			int curChannel = ObneTra.MobChatManager.Instance.mCurSelChannel;
    			if (curChannel == 0)
    			{
    				nChannelType = 0;
    			}
    			else if (curChannel == 1)
    			{
    				nChannelType = 0;
    			}
    			else if (curChannel == 2)
    			{
    				nChannelType = 2;
    			}
    			else if (curChannel == 4)
    			{
    				nChannelType = 1;
    			}
   		
    			if (nChannelType > -1)
   				{
   					if (mSzText == string.Empty)
   					{
   						return;
   					}
   					
   					// Private messages are sent on type 0 with a "/name " prefix. With no partner
   					// chosen nothing is sent and the text is kept.
   					if (curChannel == 1)
   					{
   						if (ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer != string.Empty)
   						{
   							mSzText = "/" + ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer + " " + mSzText;
   						}
   						else
   						{
   							return;
   						}
   					}
					ObneTra.GameClient.Instance.chat(nChannelType, mSzText);
    				if (keyboard != null)
    				{
    					keyboard.text = string.Empty;
    				}
    				mSzText = string.Empty;
    				mTextLabel.text = string.Empty;
    			}
    		}
    		break;
    	
    	case "worldchannel":
    		{
    			SetChannel(0);
    		}
    		break;
    	case "friendchannel":
    		{
    			SetChannel(1);
    		}
    		break;
    	case "tongchannel":
    		{
    			SetChannel(2);
    		}
    		break;
    	case "systemchannel":
    		{
    			SetChannel(3);
    		}
    		break;
    	case "actchannel":
    		{
    			SetChannel(4);
    		}
    		break;
    	
    	case "childUIbg":
    		{
    			mPlayerInfoUI.SetActiveRecursively(false);
    		}
    		break;
    	case "chatBtn":
    		{
    			ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer = mSelPlayerName;
    			SetChannel(1);
    			mPlayerInfoUI.SetActiveRecursively(false);
    		}
    		break;
    	case "addFriendBtn":
    		{
    			sMessageBoxInfo msgInfo = new sMessageBoxInfo();
    			msgInfo.text = "您是否关注[ffd130]" + mSelPlayerName + "[-]？";
    			msgInfo.btnText = string.Empty;
    			msgInfo.anotherBtnText = "取消";
    			msgInfo.type = MessageBoxType.MB_BothWithoutSel;
    			msgInfo.callback = new ProcessBoxCallBack(ProcessBoxCallBack);
    			ObneTra.MessageBoxManager.Instance.MessageBox(msgInfo);
    			mPlayerInfoUI.SetActiveRecursively(false);
    		}
    		break;
    	case "infoBtn":
    		{
    			mPlayerInfoUI.SetActiveRecursively(false);
    		}
    		break;
    	case "addTongBtn":
    		{
    			ObneTra.GameClient.Instance.inviteJoinFamily(mSelPlayerName);
    			mPlayerInfoUI.SetActiveRecursively(false);
    		}
    		break;
    	// 好友列表.......
    	case "FriendBtn":
    		{
    			ObneTra.GameClient.Instance.getFriendList();
    		}
    		break;
    	case "FriendUICloseBtn":
    		{
    			mFriendUI.SetActiveRecursively(false);
    		}
    		break;
    	case "FriendChatBtn":
    		{
    			// Two levels up from the button is the row whose name is its index in mFriendList.
    			mCurSelNum = int.Parse(childObj.transform.parent.transform.parent.name);
    			
    			mFriendUI.SetActiveRecursively(false);
   				ObneTra.MobChatManager.Instance.mCurPrivateChatPlayer = mFriendList[mCurSelNum].mName;
   				
   				SetChannel(1);
    		}
    		break;
    	// 好友列表.......
    	}
	}
	
	/// <summary>
	/// Confirmation result from the addFriendBtn box; the request goes out only on OK.
	/// </summary>
	void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
	{
		if (IsClickOk == true)
		{
			
			ObneTra.GameClient.Instance.addFriend(mSelPlayerName);
		}
	}
	
	TouchScreenKeyboard keyboard;
	bool isClickDone = false;
	/// <summary>
	/// Polls the open keyboard each frame and handles its result once. A character above code 128
	/// counts 3 and any other counts 1. The text is cut before the character that would pass
	/// mMaxLength. Example: "ab" plus 40 characters that each count 3 reaches 119 after 39 of them;
	/// the 40th makes 122, so 41 characters are kept.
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
				// Dropping the keyboard stops this block from running again until textbg opens a
				// new one.
				keyboard = null;
			}
		}
	}
}
