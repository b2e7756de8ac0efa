/*
 * Head slot of the training panel. Hovering sends OnSelectRole with this object to mSendMsgObj and
 * clears UIManager's m_bSceneWhirl until the pointer leaves. Update enlarges the slot and its head
 * by 10 percent while mIsSel is set. mIsActive and mRoleIndex are written by InitCultureUi, and
 * inactive slots keep their scale.
 */
using UnityEngine;
using ObneTra;

public class UIClickCulture : MonoBehaviour
{
    public UILabel mName;
    public UISprite mHead;
    public GameObject mSendMsgObj;

	public bool mIsActive;

    private UISprite mHeadImg;
    private Vector3 mOrgBoardScale;
    private Vector3 mOrgHeadScale;
    public bool mIsSel;
    public int mRoleIndex;
	void Awake()
	{
        UISprite[] sprs = gameObject.transform.parent.GetComponentsInChildren<UISprite>();
		foreach (UISprite item in sprs)
		{
			if (item.name == "head")
			{
                mHeadImg = item;
			}
		}
        mOrgBoardScale = gameObject.transform.localScale;
        // The head's base scale is fixed rather than read from the sprite, so when selected it
        // becomes 70.4 by 70.4.
        mOrgHeadScale = new Vector3(64, 64, 1);
        // -1 marks an empty slot until InitCultureUi assigns a role index.
        mRoleIndex = -1;
	}
    void OnHover(bool isHover)
    {
        if (isHover)
        {
            mSendMsgObj.SendMessage("OnSelectRole", gameObject);
            UIManager.Instance.m_bSceneWhirl = false;
        }
        else
        {
            UIManager.Instance.m_bSceneWhirl = true;
        }
    }

    public void OnSelect(bool isSelect)
    {
        mIsSel = isSelect;
        mName.enabled = isSelect;
    }

    void Update()
    {
        if (!mIsActive)
            return;
        if (mIsSel)
        {
            gameObject.transform.localScale = new Vector3(mOrgBoardScale.x * 1.1f, mOrgBoardScale.y * 1.1f, 1);
            mHeadImg.transform.localScale = new Vector3(mOrgHeadScale.x * 1.1f, mOrgHeadScale.y * 1.1f, 1);
            mName.MakePixelPerfect();
        }
        else
        {
            gameObject.transform.localScale = mOrgBoardScale;
            mHeadImg.transform.localScale = mOrgHeadScale;
            mName.MakePixelPerfect();
        }
    }
}
