/*
 * Keeps sky temple state shared across windows in a lazily created singleton: the map to return
 * to, a fighting flag, and leftover rewards that the sky temple window shows once when it opens.
 * StartSkyTempleFight records the map, closes the window and plays the fight with
 * ProcessSkyTempleMsg as its callback, and the callback's end-of-fight message reloads that map
 * and reopens the window.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

namespace ObneTra
{

public class SkyTempleManager
{
    private static SkyTempleManager m_self = null;
    public static SkyTempleManager Instance
    {
        get
        {
            if (m_self == null)
            {
                m_self = new SkyTempleManager();
            }
            return m_self;
        }
    }

    /// <summary>
    /// Drops the instance, so the next Instance access builds a new one with mSophisticate at -1
    /// and an empty item list.
    /// </summary>
    public void UDispose()
    {
        m_nFromMapID = 0;
        mbFightingInST = false;
        m_self = null;
    } 

    public int m_nFromMapID = 0;
    public bool mbFightingInST = false;


    /// <summary>
    /// Starts at -1; the window's popup shows the amount only when it is above 0.
    /// </summary>
    public int mSophisticate = -1;

    public List<SkyTempleItem> mItems = new List<SkyTempleItem>();

    /// <summary>
    /// Only the "Fight" message is handled. Entering a fight hides all open UI, and leaving it
    /// loads m_nFromMapID as a city map, shows the UI again and reopens the window; the player
    /// object is active only while not fighting.
    /// </summary>
    public void ProcessSkyTempleMsg(string msg, bool bIsFight)
    {
        if (msg == "Fight")
        {
            mbFightingInST = bIsFight;
            if (bIsFight)
            {
                MessageBoxManager.Instance.mIsSkyTempleFightState = true;
                MessageBoxManager.Instance.mIsArenaFightState = false;
                UIManager.Instance.HideAllOpenedUi();
            }
            else
            {
                MessageBoxManager.Instance.mIsSkyTempleFightState = false;

                //回到原来的地图。。。
                {List<sDownloadInfo> pkDownLoadList = null;SceneManager.Instance.StartLoadMap(m_nFromMapID, eInitMapType.City, pkDownLoadList);}

                UIManager.Instance.UnHideAllOpenUi();
                UIManager.Instance.OpenUi("MobSkyTempleUI",true);
            }

            if (GameClient.Instance.PlayerObject != null)
            {
                GameClient.Instance.PlayerObject.SetActiveRecursively(!bIsFight);
            }


            Global.DebugLog("ProcessSkyTempleMsg ...........OK!");
        }
    }


    public void StartSkyTempleFight(FightResult result)
    {
        // A null result does nothing. The map id is saved before the window closes and the fight
        // starts.
        if(result!=null) {
            mbFightingInST = true;
            m_nFromMapID = SceneManager.Instance.CurMapID;
            UIManager.Instance.CloseUi("MobSkyTempleUI");
            GameClient.Instance.MyDungeon.m_FightRender.StartPlay(result, new ProcessFightCallBack(ProcessSkyTempleMsg), 10310104, eFightType.T_SkyTempleFight);
        }
       
    }

}
}
