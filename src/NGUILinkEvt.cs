/*
 * Makes a chat link clickable. Pressing it turns off UIManager's m_bSceneWhirl. Releasing it turns
 * the flag back on and, for links of type "Player", opens a player info panel in MobChatUI when
 * that window is visible.
 */
using UnityEngine;
using ObneTra;

public class NGUILinkEvt : MonoBehaviour 
{
    public string mSzType = string.Empty;
    public string[] mSzPram;
	
	void OnPress(bool isDown)
    {
        if (isDown)
        {
            UIManager.Instance.m_bSceneWhirl = false;
        }

        if (!isDown)
        {
            UIManager.Instance.m_bSceneWhirl = true;

            switch (mSzType)
            {
                case "Player":
                    if (UIManager.Instance.isVisible("MobChatUI"))
                    {
                        MobChatUI scriptMobchat = UIManager.Instance.getwindowui("MobChatUI") as MobChatUI;
                        if (scriptMobchat != null)
                        {
                            // mSzPram needs at least four entries, and the last three must be
                            // integers. The panel is placed 150 units above the link's y.
                            scriptMobchat.ActivePlayerInfoUI(mSzPram[0], int.Parse(mSzPram[1]), int.Parse(mSzPram[2]), int.Parse(mSzPram[3]),
                                                                this.gameObject.transform.localPosition.y + 150);
                        }                        
                    }
                    break;
            }
            
        }
    }
}
