/*
 * Sets up the loading screen shown during scene changes. Awake finds the loading texture and tips
 * label by object name, hands them to ChangeSceneMgr's shared instance, and sizes them for the
 * platform. OpenWindow then enables both, fills the label with a random tip from the manager, and
 * moves the tips panel relative to the texture panel. Awake must run before OpenWindow, since
 * OpenWindow uses the panels and components that Awake stores.
 */
using UnityEngine;
using ObneTra;

public class ChangeScene : UiBase 
{
    private Transform mPanelTur;
    private Transform mPanelTips;

    // Use this for initialization
    void Awake()
    {
        GameObject textureObj = GameObject.Find("LoadingTexture");
        mPanelTur = textureObj.transform.parent;
        ChangeSceneMgr.Instance.m_loadingtex = textureObj.GetComponent<UITexture>();

        GameObject labelObj = GameObject.Find("LoadingTips");
        mPanelTips = labelObj.transform.parent;
        ChangeSceneMgr.Instance.m_loadingtips = labelObj.GetComponent<UILabel>();
        ChangeSceneMgr.Instance.m_loadingtips.font = UIManager.Instance.MyFont;

        // Default size of the loading texture in local units; the Android branch and the Windows
        // web player case replace it.
        Vector3 scale = new Vector3(1024, 768, 1);
        if (Global.IsAndroid)
        {
            float fWidth = 0;
            float fHeight = 0;
            // On Android the texture keeps a 4:3 shape. A screen narrower than 3:4 is fitted by
            // height, and any other screen by width, so a 1280x720 screen gives 1280x960.
            if (Global.screenWidth / Global.screenHeight < 3.0f / 4.0f)
            {
                fHeight = Global.screenHeight;
                fWidth = fHeight * 4 / 3;
            }
            else
            {
                fWidth = Global.screenWidth;
                fHeight = fWidth * 3 / 4;
            }

            // The tips label's y is rescaled from the 768-high default to the new height, so y =
            // -300 with height 960 becomes -375.
            ChangeSceneMgr.Instance.m_loadingtips.transform.localPosition = new Vector3(0, fHeight * (ChangeSceneMgr.Instance.m_loadingtips.transform.localPosition.y) / scale.y, 0);

            scale = new Vector3(fWidth, fHeight, 1);
        }
        else
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsWebPlayer:
                    scale = new Vector3(1250, 768, 1);
                    break;
            }
        }
        ChangeSceneMgr.Instance.m_loadingtex.gameObject.transform.localScale = scale;
        if (Application.platform == RuntimePlatform.Android)
        {
            ChangeSceneMgr.Instance.m_loadingtips.transform.localScale =
               ChangeSceneMgr.Instance.m_loadingtips.transform.localScale / ObneTra.Global.ZoomVal;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        ChangeSceneMgr.Instance.m_loadingtex.enabled = true;
        ChangeSceneMgr.Instance.m_loadingtips.text = ChangeSceneMgr.Instance.GetRandomTips();
        ChangeSceneMgr.Instance.m_loadingtips.enabled = true;

        // The tips panel is centred in x and y and placed 150 units below the texture panel's z,
        // which keeps the two layers at a fixed depth from each other.
        mPanelTips.localPosition = new Vector3(0, 0, mPanelTur.localPosition.z - 150);
    }
}
