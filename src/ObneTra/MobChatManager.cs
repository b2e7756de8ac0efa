/*
 * Keeps chat history for the chat windows and draws it into NGUILayout areas. Every onChat
 * overload ends up in the nine-argument version. That version trims the lists and stores the
 * message, then appends just that one line to the main window's layout and to the chat window's
 * layout when each window is visible. updateTotalMainUiChat and updateTotalChatUiChat redraw a
 * whole stored list instead; the chat version picks its list by mCurSelChannel. The layout fields
 * must be assigned from outside before anything is drawn, and all state lives in the single lazily
 * created instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObneTra
{
    public  class MobChatManager
    {
        #region DirtyCode
        private static MobChatManager m_self = null;
        /// <summary>
        /// Created on first access and kept from then on. The class declares no constructor, so its
        /// implicit public one still lets other code make a separate store with new.
        /// </summary>
        public static MobChatManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new MobChatManager();
                }
                return m_self;
            }
        }

        /// <summary>
        /// One stored chat line. isChannelLink and isLink choose how the line is drawn, and the
        /// index, level and VIP level are written into the {Player:...} link text. Because this is
        /// a struct, each list holds its own copy.
        /// </summary>
        public  struct mChatInfo
        {
            public int mChannel;
            public string mChannelName;
            public string mPlayerName;
            public bool isLink;
            public bool isChannelLink;
            public int mPlayerIndex;
            public int mPlayerLevel;
            public int mPlayerVipLevel;
            public string mMessage;
            public bool isPrivate;
        }
        /// <summary>
        /// Every message is added to mWorldMessage and mMainUiChatMessage. Channels 1–4 are also
        /// added to the matching list below.
        /// </summary>
        public List<mChatInfo> mMainUiChatMessage = new List<mChatInfo>();
        public List<mChatInfo> mWorldMessage = new List<mChatInfo>();
        public List<mChatInfo> mFriendMessage = new List<mChatInfo>();
        public List<mChatInfo> mTongMessage = new List<mChatInfo>();
        public List<mChatInfo> mSystemMessage = new List<mChatInfo>();
        public List<mChatInfo> mActMessage = new List<mChatInfo>();
        /// <summary>
        /// Caps for the lists. onChat removes the oldest entry, at index 0, from a full list before
        /// adding, so with a cap of 3 the fourth main-window line pushes out the first.
        /// </summary>
        public int mMaxNumberInMainUiChat = 3;
        public int mMaxNumberInChatUiChat = 30;
        /// <summary>
        /// Refers to one of the five lists chosen in updateTotalChatUiChat, not to a copy of it.
        /// </summary>
        public List<mChatInfo>mChatMessage;
        public NGUILayout mMainUiChatLayout;
        public NGUILayout mChatUiChatLayout;
        public NGUILayout mDungeonRaidLayout;
		/// <summary>
		/// Updated by each channel 1 message, to the channel name when isChannelLink is set and to
		/// the player name otherwise.
		/// </summary>
		public string mCurPrivateChatPlayer = string.Empty;

        /// <summary>
        /// 0 selects the world list and 1–4 select the channel lists. onChat also treats 0 as a
        /// view that shows every incoming line.
        /// </summary>
        public int mCurSelChannel;
		public bool isFromFriendUI;
        /// <summary>
        /// Does not call ClearLayout, so these lines are added after whatever mMainUiChatLayout
        /// already holds.
        /// </summary>
        public void updateTotalMainUiChat()
        {
            foreach (mChatInfo mChat in mMainUiChatMessage)
            {
                mMainUiChatLayout.BeginHorizontal(25);
				// Channel 3 lines show only the channel name and the message. Other lines also
				// show the tinted player name, plus a VIP tag when the VIP level is 5 or more.
				if(mChat.mChannel == 3)
				{
                	mMainUiChatLayout.Label(mChat.mChannelName+mChat.mMessage, "[e5f3f2]", -5);
				}
				else if(mChat.mPlayerVipLevel >= 5)
				{
					mMainUiChatLayout.Label(mChat.mChannelName+"[ffd130]"+mChat.mPlayerName + "[ff7f32]<VIP"+mChat.mPlayerVipLevel.ToString()+">[-][-]" + mChat.mMessage, "[e5f3f2]", -5);
				}
				else
				{
					mMainUiChatLayout.Label(mChat.mChannelName+"[ffd130]"+mChat.mPlayerName + "[-]" + mChat.mMessage, "[e5f3f2]", -5);
				}
                mMainUiChatLayout.EndHorizontal();
            }
        }

        public void updateTotalChatUiChat()
        {
            // A value outside 0–4 leaves mChatMessage as it was before.
            switch (mCurSelChannel)
            {
                case 0:
                    mChatMessage = mWorldMessage;
                    break;
                case 1:
                    mChatMessage = mFriendMessage;
                    break;
                case 2:
                    mChatMessage = mTongMessage;
                    break;
                case 3:
                    mChatMessage = mSystemMessage;
                    break;
                case 4:
                    mChatMessage = mActMessage;
                    break;
            }
            // Clearing first makes this a full redraw rather than an append.
            mChatUiChatLayout.ClearLayout();
            foreach (mChatInfo mChat in mChatMessage)
            {
                mChatUiChatLayout.BeginHorizontal(45);
                mChatUiChatLayout.SetLineHeight(30);
				if(mChat.mChannel == 3)
				{
					if(mChat.mPlayerName != string.Empty)
					{
						mChatUiChatLayout.Label(mChat.mChannelName,"[EE82EE]",-5);
						// Splits the message on the player name, escaped and matched without
						// regard to case, giving n+1 pieces for n matches. For example, name "Ann"
						// with "Ann won, thanks Ann" gives "", " won, thanks ", "", which draws as
						// link, text, link.
						string[] mString = System.Text.RegularExpressions.Regex.Split(mChat.mMessage,System.Text.RegularExpressions.Regex.Escape(mChat.mPlayerName),System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						for(int i = 0;i < mString.Length;i++)
						{
							// Empty pieces draw no label; a lone colour-close tag is skipped, along
							// with the link that would follow it.
							if(mString[i] != "[-]")
							{
								if(mString[i] != string.Empty)
									mChatUiChatLayout.Label(mString[i], string.Empty, -5);
								// Puts a link between pieces only. The last piece follows the
								// final match, so it gets none.
								if(i != mString.Length-1)
								{
									// The link text packs the name, index, level and VIP level,
									// separated by semicolons, inside {Player:...}, followed by
									// the shown name and {-}.
									string playerMessage = "{Player:" + mChat.mPlayerName+";"+
										mChat.mPlayerIndex.ToString()+";"+
										mChat.mPlayerLevel.ToString()+";"+
										mChat.mPlayerVipLevel.ToString()+"}"+mChat.mPlayerName + "{-}";
									mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
								}
							}
						}
					}
					else
					{
						mChatUiChatLayout.Label(mChat.mChannelName+mChat.mPlayerName + " " + mChat.mMessage, "[e5f3f2]", -5);
					}
				}
				else if(mChat.isChannelLink)
				{
					// Channel-link lines link the channel name instead of the player. This branch
					// is tested before isLink, so a line with both flags is drawn this way.
					string LinkName = "{Player:" + mChat.mChannelName+";"+
										mChat.mPlayerIndex.ToString()+";"+
										mChat.mPlayerLevel.ToString()+";"+
										mChat.mPlayerVipLevel.ToString()+"}"+mChat.mChannelName + "{-}";
					mChatUiChatLayout.Link(LinkName,"[ffd130]",-5);
					if(mChat.mPlayerVipLevel >= 5)
					{
						mChatUiChatLayout.Label("[ff7f32]<VIP"+mChat.mPlayerVipLevel.ToString()+">[-] " + mChat.mPlayerName + " " + mChat.mMessage, "[EE82EE]", -5);
					}
					else
					{
						mChatUiChatLayout.Label(" " + mChat.mPlayerName + " " + mChat.mMessage, "[EE82EE]", -5);
					}
				}
                else if (mChat.isLink)
                {
                    // Private lines use the same order as other linked lines (channel, player
                    // link, VIP tag, message) but a different colour tag.
                    if (mChat.isPrivate)
                    {
                        mChatUiChatLayout.Label(mChat.mChannelName, "[EE82EE]",-5);
                        string playerMessage = "{Player:" + mChat.mPlayerName+";"+
											mChat.mPlayerIndex.ToString()+";"+
											mChat.mPlayerLevel.ToString()+";"+
											mChat.mPlayerVipLevel.ToString()+"}"+mChat.mPlayerName + "{-}";
                        mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
						if(mChat.mPlayerVipLevel >= 5)
						{
							mChatUiChatLayout.Label("[ff7f32]<VIP"+mChat.mPlayerVipLevel.ToString()+">[-] " + mChat.mMessage, "[EE82EE]", -5);
						}
						else
						{
							mChatUiChatLayout.Label(" " + mChat.mMessage, "[EE82EE]", -5);
						}
                    }
                    else
                    {
						mChatUiChatLayout.Label(mChat.mChannelName, string.Empty, -5);
                        string playerMessage = "{Player:" + mChat.mPlayerName+";"+
											mChat.mPlayerIndex.ToString()+";"+
											mChat.mPlayerLevel.ToString()+";"+
											mChat.mPlayerVipLevel.ToString()+"}"+mChat.mPlayerName + "{-}";
                        mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
						if(mChat.mPlayerVipLevel >= 5)
						{
							mChatUiChatLayout.Label("[ff7f32]<VIP"+mChat.mPlayerVipLevel.ToString()+">[-] " + mChat.mMessage, "[e5f3f2]", -5);
						}
						else
						{
							mChatUiChatLayout.Label(" " + mChat.mMessage, "[e5f3f2]", -5);
						}
                    }
                }
                else
                {
                    mChatUiChatLayout.Label(mChat.mChannelName+mChat.mPlayerName + " " + mChat.mMessage, "[e5f3f2]", -5);
                }
                mChatUiChatLayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Appends one raid line directly. Nothing is stored, so the full redraws never show it
        /// again.
        /// </summary>
        public void onRaid(string text)
        {
                mDungeonRaidLayout.BeginHorizontal(25);
                mDungeonRaidLayout.Label(text, string.Empty,-5);
                mDungeonRaidLayout.EndHorizontal();
        }
        /// <summary>
        /// Passes -1 for index, level and VIP level. A VIP level of -1 is below 5, so these lines
        /// never get a VIP tag.
        /// </summary>
        public void onChat(int nChannel, string channelname, string name, string message)
        {
            onChat(nChannel, channelname,name, message, false, false, -1, -1, -1);
        }
		public void onChat(int nChannel, string channelname, string name, string message, bool isLink, int index, int nLevel, int nVipLevel)
		{
			onChat(nChannel,channelname, name, message, isLink, false, index, nLevel, nVipLevel);
		}
        /// <summary>
        /// Stores the message first and draws it afterwards, so a line sent while its window is
        /// hidden still shows up in a later full redraw.
        /// </summary>
        public void onChat(int nChannel, string channelname, string name, string message, bool isLink, bool isChannelLink, int index, int nLevel, int nVipLevel)
        {
            // Trimming before adding keeps each list at or below its cap after the Add calls.
            if (mMainUiChatMessage.Count >= mMaxNumberInMainUiChat)
            {
                mMainUiChatMessage.RemoveAt(0);
            }
            if (mWorldMessage.Count >= mMaxNumberInChatUiChat)
            {
                mWorldMessage.RemoveAt(0);
            }
            if (mFriendMessage.Count >= mMaxNumberInChatUiChat)
            {
                mFriendMessage.RemoveAt(0);
            }
            if (mTongMessage.Count >= mMaxNumberInChatUiChat)
            {
                mTongMessage.RemoveAt(0);
            }
            if (mSystemMessage.Count >= mMaxNumberInChatUiChat)
            {
                mSystemMessage.RemoveAt(0);
            }
            if (mActMessage.Count >= mMaxNumberInChatUiChat)
            {
                mActMessage.RemoveAt(0);
            }
            mChatInfo mChat;
            mChat = new mChatInfo();
            mChat.mChannel = nChannel;
            mChat.isLink = isLink;
			mChat.isChannelLink = isChannelLink;
            mChat.mChannelName = channelname;
            mChat.mPlayerName = name;
            mChat.mMessage = message;
            mChat.mPlayerIndex = index;
            mChat.mPlayerLevel = nLevel;
            mChat.mPlayerVipLevel = nVipLevel;
            // Channel 1 is the only channel marked private, and updateTotalChatUiChat's isLink
            // branch reads this flag.
            if (nChannel == 1)
            {
                mChat.isPrivate = true;
            }
            else
            {
                mChat.isPrivate = false;
            }
            // The world list receives every channel, which is why view 0 shows all messages.
            mWorldMessage.Add(mChat);
            switch (nChannel)
            {
                case 1:
                    mFriendMessage.Add(mChat);
					if(isChannelLink)
					{
						mCurPrivateChatPlayer = channelname;
					}
					else
					{
                    	mCurPrivateChatPlayer = name;
					}
                    break;
                case 2:
                    mTongMessage.Add(mChat);
                    break;
                case 3:
                    mSystemMessage.Add(mChat);
                    break;
                case 4:
                    mActMessage.Add(mChat);
                    break;
            }

            mMainUiChatMessage.Add(mChat);
            // Draws only when the main window is visible and getwindowui returns a MobMainUi.
            // Otherwise the line is just stored.
            if (UIManager.Instance.isVisible("MobMainUI"))
            {
                MobMainUi mMainUI = UIManager.Instance.getwindowui("MobMainUI") as MobMainUi;
                if (mMainUI != null)
                {
                    if (mMainUiChatLayout != null)
                    {
                        mMainUiChatLayout.BeginHorizontal(25);
                        // Here channel 1 lines get the private colour tag, with the VIP tag placed
                        // before the player name.
                        if (nChannel == 1)
                        {
							if(nVipLevel >= 5)
							{
                                mMainUiChatLayout.Label(channelname+"[ff7f32]<VIP"+nVipLevel.ToString()+">[-] " + name + message, "[EE82EE]", -5);
							}
							else
							{
                                mMainUiChatLayout.Label(channelname + " " + name + message, "[EE82EE]", -5);
							}
                        }
						else if(nChannel == 3)
						{
							mMainUiChatLayout.Label(channelname+message, "[e5f3f2]", -5);
						}
						else
						{
							if(nVipLevel >= 5)
							{
								mMainUiChatLayout.Label(channelname+"[ffd130]"+name + "[ff7f32]<VIP"+nVipLevel.ToString()+">[-][-] " + message, "[e5f3f2]", -5);
							}
							else
							{
								mMainUiChatLayout.Label(channelname+"[ffd130]"+name + "[-] " + message, "[e5f3f2]", -5);
							}
						}
                        mMainUiChatLayout.EndHorizontal();
                    }
                }
            }
                
            // Appends to the chat window only when its selected channel matches this message or is
            // the world view 0. Other channels wait for updateTotalChatUiChat.
            if (mCurSelChannel == nChannel || mCurSelChannel == 0)
            {
                if (UIManager.Instance.isVisible("MobChatUI"))
                {
                    MobChatUI mChatUI = UIManager.Instance.getwindowui("MobChatUI") as MobChatUI;
                    if (mChatUI != null)
                    {
                        if (mChatUiChatLayout != null)
                        {
                            mChatUiChatLayout.BeginHorizontal(45);
                            mChatUiChatLayout.SetLineHeight(30);
                            // The branches below repeat updateTotalChatUiChat's formatting for a
                            // single line, using the parameters. A formatting change needs making
                            // in both places, or incremental lines and full redraws will differ.
                            if (nChannel == 3)
                            {
                                if (name != string.Empty)
                                {
                                    mChatUiChatLayout.Label(channelname, "[EE82EE]",-5);
                                    // Uses the same name split as the full redraw, with a player
                                    // link placed between consecutive pieces.
                                    string[] mString = System.Text.RegularExpressions.Regex.Split(message, System.Text.RegularExpressions.Regex.Escape(name),System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                    for (int i = 0; i < mString.Length; i++)
                                    {
                                        if (mString[i] != "[-]")
										{
                                            if (mString[i] != string.Empty)
                                                mChatUiChatLayout.Label(mString[i], string.Empty, -5);
											if(i != mString.Length-1)
											{
	                                            string playerMessage = "{Player:" + name+";"+
													index.ToString()+";"+
													nLevel.ToString()+";"+
													nVipLevel.ToString()+"}"+name + "{-}";
	                                            mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
											}
										}
                                    }
                                }
                                else
                                {
                                    mChatUiChatLayout.Label(channelname+name + " " + message, "[e5f3f2]", -5);
                                }
                                
                            }
							else if(isChannelLink)
							{
								string LinkName = "{Player:" + channelname+";"+
									index.ToString()+";"+
									nLevel.ToString()+";"+
									nVipLevel.ToString()+"}"+channelname + "{-}";
                            	mChatUiChatLayout.Link(LinkName,"[ffd130]",-5);
								if(nVipLevel >= 5)
								{
									mChatUiChatLayout.Label("[ff7f32]<VIP"+nVipLevel.ToString()+">[-] " + name + " " + message, "[EE82EE]", -5);
								}
								else
								{
									mChatUiChatLayout.Label(name + " " + message, "[EE82EE]", -5);
								}
							}
                            else if (isLink)
                            {
                                // Tests nChannel == 1 directly, which is the same condition that
                                // sets isPrivate on stored lines.
                                if (nChannel == 1)
                                {
                                    mChatUiChatLayout.Label(channelname, "[EE82EE]",-5);
                                    string playerMessage = "{Player:" + name+";"+
                                                            index.ToString()+";"+
                                                            nLevel.ToString()+";"+
                                                            nVipLevel.ToString()+"}"+name + "{-}";
                                    mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
									if(nVipLevel >= 5)
									{
										mChatUiChatLayout.Label("[ff7f32]<VIP"+nVipLevel.ToString()+">[-] " + message, "[EE82EE]", -5);
									}
									else
									{
										mChatUiChatLayout.Label(" " + message, "[EE82EE]", -5);
									}
                                }
                                else
                                {
                                    mChatUiChatLayout.Label(channelname, string.Empty,-5);
                                    string playerMessage = "{Player:" + name+";"+
                                                            index.ToString()+";"+
                                                            nLevel.ToString()+";"+
                                                            nVipLevel.ToString()+"}"+name + "{-}";
                                    mChatUiChatLayout.Link(playerMessage,"[ffd130]",-5);
									if(nVipLevel >= 5)
									{
										mChatUiChatLayout.Label("[ff7f32]<VIP"+nVipLevel.ToString()+">[-] " + message, "[e5f3f2]", -5);
									}
									else
									{
										mChatUiChatLayout.Label(" " + message, "[e5f3f2]", -5);
									}
                                }
                            }
                             else
                            {
                                mChatUiChatLayout.Label(channelname+name + " " + message, "[e5f3f2]", -5);
                            }
                            mChatUiChatLayout.EndHorizontal();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
