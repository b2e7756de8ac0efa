/*
 * Holds arena state shared by the arena screens as a lazily created singleton, and runs the switch
 * into and out of an arena fight. StartArena records the current map, closes MobArenaUI and hands
 * the fight to the fight renderer with ProcessJJCMsg as the callback. When that callback reports
 * the fight ending, the player is sent back to the recorded map and MobArenaUI reopens.
 */
using UnityEngine;

namespace ObneTra
{
	public class UIArenaManager
	{
		//jjc data
		public ArenaInfo mArenaInfo;  // save arena information
    	public NGUILayout recentFightLayout; // save/layout recent fight layout
		public int m_nFromMapID;
		
		//arena count down
		public bool mStartCountDown;
		public int mCDTime;
		public int mFightCDTime;
		
		private static UIArenaManager m_self = null;
		
		public bool mbFightingInJJC  = false;
		
		public UIArenaManager()
		{
			
		}
		
		public static UIArenaManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new UIArenaManager();
                }
                return m_self;
            }
        }
		
		public void InitRecentLayout(GameObject panel, Rect winRect)
        {
            recentFightLayout = new NGUILayout(panel, winRect);
        }

		public void UDispose()
		{
			mArenaInfo = null;
            recentFightLayout = null;
			m_nFromMapID = 0;
			
			mStartCountDown = false;
			mCDTime = 0;
			mbFightingInJJC  = false;
			
			// Clearing m_self makes the next Instance access build a fresh manager.
			m_self = null;
		}
		
		public void ProcessJJCMsg(string msg, bool bIsFight)
		{
			if( msg == "Fight" )
			{
				mbFightingInJJC = bIsFight;
				// While fighting, the arena fight flag is set, the sky temple flag is cleared and
				// open windows are hidden. The player object is deactivated for the fight and
				// reactivated after it.
				if(bIsFight == true)
				{
					MessageBoxManager.Instance.mIsArenaFightState = true;
					MessageBoxManager.Instance.mIsSkyTempleFightState	= false;
					UIManager.Instance.HideAllOpenedUi();
				}
				else
				{
					MessageBoxManager.Instance.mIsArenaFightState = false;
					SceneManager.Instance.StartLoadMap(m_nFromMapID, eInitMapType.City, null);
					UIManager.Instance.UnHideAllOpenUi();
          			UIManager.Instance.OpenUi("MobArenaUI", true);
				}
				
				if (GameClient.Instance.PlayerObject != null)
				{
					GameClient.Instance.PlayerObject.SetActiveRecursively( !bIsFight );
				}
				
				Global.DebugLog( "ProcessJJCMsg ...........OK!" );
			}
		}
		
		public void StartArena( FightResult result )
		{
			if( result != null )
			{
				mbFightingInJJC = true;
				m_nFromMapID	= SceneManager.Instance.CurMapID;
				
				UIManager.Instance.CloseUi( "MobArenaUI" );
				GameClient.Instance.MyDungeon.m_FightRender.StartPlay( result, new ProcessFightCallBack(ProcessJJCMsg), 100001, eFightType.T_JJC );
			}
		}
	}
}
