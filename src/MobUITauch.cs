/*
 * Pages the content object mTarget along one axis, one page per clip size of this object's
 * UIPanel. OnDrag moves mTarget freely and keeps mTargetPos in step. On release, OnPress turns the
 * drag or flick into a whole-page offset and clamps it to the page range and to one page from the
 * current one. It then springs mTarget there with SpringPosition and sets CurPage.
 * SwitchToNextPage does the same jump from code. Both routes refresh the indicator dots and
 * up/down prompts through UpdateCurSlot and send OnPageChanged to mSendMsgObj.
 */
using System;
using UnityEngine;

public class MobUITauch : MonoBehaviour 
{
	public enum enDirection
	{
		ed_horizontal=0,
		ed_vertical=1,
	}

	public enDirection mDirection = enDirection.ed_horizontal;		//0横向，1纵向
	/// <summary>
	/// Length of one page along mDirection, taken from the panel's clip size in Awake; every target
	/// offset is a multiple of it.
	/// </summary>
	private int mPageSize = 1;	

	public int mPageCount = 1;
	/// <summary>
	/// Signed page index: horizontal pages run 0, -1, -2 as the content moves left, and vertical
	/// pages run 0, 1, 2. The indicator code uses the absolute value.
	/// </summary>
	private int mCurPageIndex = 0;

	private Vector3 mLastPos;
	private float mLastTm;
	public GameObject mTarget;

	private float mspeed = 20;

	private float mTauchSpeed;
	private Vector3 mTargetPos;			//目标点位置
	private Vector3 mOrgPos;			//第一张是的的位置
	private bool mPressed;				//触摸响应

	public UIGrid pageSlot = null;
	public bool OnlyDrag = false;		//如果为true，则不会自动隐藏
	public GameObject mSendMsgObj = null;		//当滑动界面时，发送信息到一个物体
	public UISprite mPromptUp = null;
	public UISprite mPromptDown = null;
	public bool AutoHideUnVisible = false;	//自动隐藏窗口之外的部件

	void Awake()
	{
		UIPanel tmpUiPanel = base.gameObject.GetComponent<UIPanel>();
		if (tmpUiPanel !=null)
		{
            // The collider is sized to the panel's clip rectangle so presses and drags in the
            // visible area reach OnPress and OnDrag.
            BoxCollider tmpBoxCobbluder = base.gameObject.GetComponent<BoxCollider>();
            if(null==tmpBoxCobbluder)
            {
                tmpBoxCobbluder=base.gameObject.AddComponent<BoxCollider>();
                tmpBoxCobbluder.center=new Vector3(0,0,1);
            }

            tmpBoxCobbluder.center = new Vector3(tmpUiPanel.clipRange.x, tmpUiPanel.clipRange.y, 0);
            tmpBoxCobbluder.size = new Vector3(tmpUiPanel.clipRange.z,tmpUiPanel.clipRange.w, 1);

            switch(mDirection)
            {
                case enDirection.ed_horizontal:
                    mPageSize = (int)(tmpUiPanel.clipRange.z);
                    break;
                case enDirection.ed_vertical:
                    mPageSize = (int)(tmpUiPanel.clipRange.w);
                    break;
            }
		}
		if (mTarget)
		{
			// mOrgPos is the page-0 position; all page offsets are measured from it.
			mTargetPos = mTarget.transform.localPosition;
			mOrgPos = new Vector3(mTargetPos.x,mTargetPos.y,mTargetPos.z);
		}

        // The CurPage setter only acts when the value changes, so starting from -1 makes setting 0
        // run UpdateCurSlot.
        mCurPageIndex = -1;
        CurPage = 0;    //使起步页总是合法的

		mspeed = mPageSize/15f;
	}

	void Start () 
	{
	}
	
    public float PageSize
    {
        get
        {
            return mPageSize;
        }
    }

    public bool SwitchToNextPage(int cnt,bool domove = true)
    {
        // Vertical indices clamp to [0, mPageCount] and horizontal ones to [-(mPageCount-1), 0].
        // With 3 pages, a horizontal move of -5 from 0 stops at -2.
        int tmppidx = mCurPageIndex + cnt;

        if (mDirection == enDirection.ed_vertical)
        {
            if (tmppidx < 0)
            {
                tmppidx = 0;
            }
            else if (tmppidx > mPageCount)
            {
                tmppidx = mPageCount;
            }
        }
        else
        {
            if (tmppidx > 0)
            {
                tmppidx = 0;
            }
            else if (tmppidx < 0 - mPageCount + 1)
            {
                tmppidx = 0 - mPageCount + 1;
            }
        }

        // The target keeps mTarget's current position on the other axes and sits index × page size
        // from the origin on the paging axis.
        float tmpOffset = tmppidx * mPageSize;
        mTargetPos = mTarget.transform.localPosition;

        if (mDirection == enDirection.ed_vertical)
        {
            tmpOffset += mOrgPos.y;
            mTargetPos.y = tmpOffset;
        }
        else
        {
            tmpOffset += mOrgPos.x;
            mTargetPos.x = tmpOffset;
        }

        if (!domove)
        {
            mTarget.transform.localPosition = mTargetPos;
            // With no animation wanted, the position is set directly, and the spring gets a very
            // high strength so it settles there at once.
            SpringPosition sp = SpringPosition.Begin(this.mTarget, this.mTargetPos, 100000f);
            sp.ignoreTimeScale = true;
            sp.worldSpace = false;
        }
        else
        {
            SpringPosition sp = SpringPosition.Begin(this.mTarget, this.mTargetPos, 13f);
            sp.ignoreTimeScale = true;
            sp.worldSpace = false;
        }
        mCurPageIndex = tmppidx;
        // Horizontal indices are negative, so the dot to highlight is the absolute value.
        UpdateCurSlot(0, Mathf.Abs(mCurPageIndex));

        if (mSendMsgObj != null)
        {
            mSendMsgObj.SendMessage("OnPageChanged", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
        return true;
    }

	public int PageCount
	{
		get
		{
            return mPageCount;
		}
        set 
        {
            // A new count resets the target to the origin. The dots are refreshed here only while
            // the index is 0; otherwise the next page change refreshes them.
            if (mPageCount != value)
            {
                mTargetPos = mOrgPos;
                mPageCount = value;
                if (mCurPageIndex == 0)
                {
                    UpdateCurSlot(mCurPageIndex, 0);
                }
            }
        }
	}

	public void UpdateCurSlot(int oldPage,int curPage)
	{
        GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.page_switched, base.name, base.gameObject);

		if (pageSlot != null)
		{
			Transform tmpImageTemplate = pageSlot.transform.FindChild("slot");
			if (tmpImageTemplate != null)
			{
                tmpImageTemplate.gameObject.SetActiveRecursively(false);

				bool bChange = false;

				// Keeps one dot per page beside the hidden "slot" template. A new dot is named
				// from childCount-1 before it is added, so with only the template present and 3
				// pages, 0slot, 1slot and 2slot are created.
				while (pageSlot.transform.childCount - 1 < mPageCount)
				{
                    pageSlot.AddChildFromTemplate(tmpImageTemplate.gameObject, (pageSlot.transform.childCount-1).ToString() + "slot", true);
					bChange = true;
				}

                // Removes surplus dots from the highest name down: going from 5 dots to 3 deletes
                // 4slot, then 3slot.
                for (int tmpl = pageSlot.transform.childCount - 1; tmpl > mPageCount; tmpl--)
				{
                    pageSlot.DelChildrenWithName((tmpl-1).ToString()+"slot");
				}

				if (bChange)
				{
					pageSlot.maxPerLine = mPageCount;
				}

                for (int i = 0; i < mPageCount; ++i)
                {
                    Transform tmpTra = pageSlot.transform.FindChild(i.ToString() + "slot");
                    if (pageSlot != null)
                    {
                        if (i == curPage)
                        {
                            tmpTra.gameObject.GetComponent<UISprite>().spriteName = "slotsel";
                        }
                        else
                        {
                            tmpTra.gameObject.GetComponent<UISprite>().spriteName = "slot";
                        }
                    }
                }
				pageSlot.Reposition();
			}
		}

        // The prompts use the signed index. The down prompt shows while the index is below the
        // last page, and the up prompt shows while it is above 0.
        if (mPromptDown != null)
            mPromptDown.enabled = mCurPageIndex < mPageCount - 1;

        if (mPromptUp != null)
            mPromptUp.enabled = mCurPageIndex > 0;
	}

	public int CurPage
	{
		get
		{
            return mCurPageIndex;
		}
        set
        {
			if (pageSlot != null)
			{
				Transform tmpImageTemplate = pageSlot.transform.FindChild("slot");
				if (tmpImageTemplate != null)
				{
                    tmpImageTemplate.gameObject.SetActiveRecursively(false);
				}
			}

            if (mCurPageIndex != value)
            {
                // Both the old and new pages are passed as absolute values to match the dot
                // numbering.
                int oldpage = mCurPageIndex > 0 ? mCurPageIndex : -mCurPageIndex;
                mCurPageIndex = value;
                int curpage = mCurPageIndex > 0 ? mCurPageIndex : -mCurPageIndex;
                UpdateCurSlot(oldpage, curpage);
            }
		}
	}

	void Update()
	{
		if (mTarget && !mPressed&&!OnlyDrag)
		{
			SpringPosition sp = mTarget.GetComponent<SpringPosition>();
			// While a spring is carrying the content and the user is not pressing, the grid
			// updates which children are visible within the panel.
			if (sp != null && sp.enabled && AutoHideUnVisible)
			{
                UIGrid tmpUiGrid = mTarget.GetComponent<UIGrid>();
                if (tmpUiGrid != null)
                {
                    tmpUiGrid.UpdateVisibleGameObject(base.gameObject.GetComponent<UIPanel>());
                }
            }
		}
	}
	
	void OnPress(bool bPress)
	{
		mPressed = bPress;
        // m_bSceneWhirl is false for as long as the press lasts.
        ObneTra.UIManager.Instance.m_bSceneWhirl = !bPress;
		if (!bPress)
		{
			//放开时根据是否滑屏来确定
			int tmpSpeed = 0;
			float tmpOffset = 0;
				
			// Release speed along the paging axis, in screen units per second since the press
			// started.
			Vector3 deltaVec = (Input.mousePosition - mLastPos) /(Time.time - mLastTm);
			mTauchSpeed = deltaVec.x;
			if (mDirection == enDirection.ed_vertical)
			{
				mTauchSpeed = deltaVec.y;			
			}


			if (mTauchSpeed.Equals(0f))
			{
			}
			else if (mTauchSpeed > mPageSize ||mTauchSpeed<-mPageSize)
			{
				tmpSpeed = (int)mTauchSpeed;
			}

			if (tmpSpeed == 0)
			{
				float tmpTauchOffset=0;
				tmpTauchOffset = mTarget.transform.localPosition.x - mOrgPos.x;
				if (mDirection == enDirection.ed_vertical)
				{
					tmpTauchOffset = mTarget.transform.localPosition.y - mOrgPos.y ;
				}
				// Snap example, with a page of 480 and a drag of -300: n1 = 0 and n2 = -300. That
				// is below -240, so the offset is -480, one page on. mPageSize/2 is integer
				// division.
				int n1 = (int)(tmpTauchOffset/ mPageSize);	//计算n个界面的偏移
				float n2 =tmpTauchOffset - n1*mPageSize;	//剩余的偏移

				if (n2.Equals(0f))				//没有动
				{
					return ;
				}
				
				if ( n2 >= mPageSize / 2)	//超过1/2则滑动到下一个界面上
				{
					tmpOffset = (n1+1)*mPageSize;
				}
                else if (n2 < -mPageSize / 2)
                {
                    tmpOffset = (n1 - 1) * mPageSize;
                }    
				else
				{
					tmpOffset = n1*mPageSize;
				}
			}
			else
			{
				float tt = 1.0f;
				// A flick adds the raw speed to the current page's offset; the clamps below reduce
				// it to a page boundary.
				tmpOffset = tmpSpeed * tt + mCurPageIndex * mPageSize;
			}

			//计算范围
			if (mDirection == enDirection.ed_vertical)
			{
				// Limits the offset to the page range: [0, count×size] vertically, and
				// [-(count-1)×size, 0] horizontally.
				if (tmpOffset < 0 )
				{
					tmpOffset = 0;
				}
				else if (tmpOffset > mPageCount*mPageSize)
				{
					tmpOffset = mPageCount*mPageSize;
				}
			}
			else
			{
				if (tmpOffset > 0 )
				{
					tmpOffset = 0;
				}
				else if (tmpOffset < (0-mPageCount + 1)*mPageSize)
				{
					tmpOffset = (0-mPageCount + 1)*mPageSize;
				}
			}

            //快速滑动时
            bool linearslide = true;
            if (linearslide)
            {
                // A single release moves at most one page. With 480-unit pages at index 0, a flick
                // giving -2000 is first clamped to -960 (3 pages), then to -480.
                if (tmpOffset < (mCurPageIndex - 1) * mPageSize)
                {
                    tmpOffset = (mCurPageIndex - 1) * mPageSize;
                }
                else if (tmpOffset > (mCurPageIndex + 1) * mPageSize)
                {
                    tmpOffset = (mCurPageIndex + 1) * mPageSize;
                }

            // In the positive direction the offset cannot go past the last page, (count-1)×size.
            if (tmpOffset >= mPageCount * mPageSize)
                {
                    tmpOffset = (mPageCount - 1) * mPageSize;
                }
            }

			mTargetPos = mTarget.transform.localPosition;
			if (mDirection == enDirection.ed_vertical)
			{
				tmpOffset += mOrgPos.y;
				mTargetPos.y = tmpOffset;
			}
			else
			{
				tmpOffset += mOrgPos.x;
				mTargetPos.x = tmpOffset;
			}

			SpringPosition sp = SpringPosition.Begin(this.mTarget, this.mTargetPos, 13f);
			sp.ignoreTimeScale = true;
			sp.worldSpace = false;

			if (mDirection == enDirection.ed_vertical)
			{
                // The page index is recovered from the target offset. RoundToInt removes float
                // error before the integer division, so -480 over 480 gives page -1.
                CurPage = Mathf.RoundToInt(mTargetPos.y - mOrgPos.y) / mPageSize;
				if (mSendMsgObj != null)
				{
					mSendMsgObj.SendMessage("OnPageChanged",this.gameObject,SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
                CurPage = Mathf.RoundToInt(mTargetPos.x - mOrgPos.x) / mPageSize;
				if (mSendMsgObj != null)
				{
					mSendMsgObj.SendMessage("OnPageChanged",this.gameObject,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
			if (mSendMsgObj != null)
			{
				mSendMsgObj.SendMessage("OnTauchPressDown", SendMessageOptions.DontRequireReceiver);		//如果界面正在移动则停止移动
			}

			mTauchSpeed = 0.0f;
			// The start position and time are recorded for the speed calculation on release.
			mLastPos = Input.mousePosition;
			mLastTm = Time.time;

            ObneTra.UIManager.Instance.CloseUi("MobTipsUI");
		}
	}

    void OnDrag(Vector2 delta)
    {
        if (mTarget == null)
            return;

        switch (mDirection)
        {
            case enDirection.ed_horizontal:
                {
                    mTarget.transform.localPosition = new Vector3(mTarget.transform.localPosition.x +delta.x, 
                        mTarget.transform.localPosition.y,mTarget.transform.localPosition.z);
                }
                break;

            case enDirection.ed_vertical:
                {
                    mTarget.transform.localPosition = new Vector3(mTarget.transform.localPosition.x, 
                        mTarget.transform.localPosition.y + delta.y, mTarget.transform.localPosition.z);
                }
                break;
            default:
                break;
        }
        this.mTargetPos = this.mTarget.transform.localPosition;
        // The drag is marked as handled through UICamera's flag.
        UICamera.g_MouseMessageProcessed = true;
    }
    
}
