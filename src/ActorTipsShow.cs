/*
 * Shows a fight tooltip for a unit when the cursor enters its collider and hides it when the
 * cursor leaves that area. Init must run first to store the tip data, tooltip object, camera and a
 * layer value. UpdateHp and UpdateMp change the stored data that the next hover shows.
 */
using UnityEngine;
using ObneTra;

public class ActorTipsShow : MonoBehaviour
{
    
    private sTipInfo mCurInfo;
    private GameObject mUiTips;
    private Vector3 mColliderSize;
    private Camera mZCamera;
	private int mLayer;
	private int mIndex;
    public void Init(Camera cam, sTipInfo info, GameObject tips, bool bLeft, int index)
    {
        mCurInfo = info;
        mUiTips = tips;
        BoxCollider col = gameObject.GetComponentInChildren<BoxCollider>();
        mColliderSize = col.size;
        mZCamera = cam;
		mIndex = index;
		// Integer division groups indices by three. For example, index 4 gives 3 - 1 = 2, and a
		// right-side unit multiplies this by 10 to get 20.
		mLayer = (3 - index / 3) * (bLeft ? 1 : 10);
    }


    public void UpdateHp(int nHp)
    {
        mCurInfo.mHp = nHp;
    }

    public void UpdateMp(int nMp)
    {
        mCurInfo.mMp = nMp;
    }

    private void OnMouseEnter()
    {
        if (mUiTips != null)
        {
            Vector3 pos = mZCamera.WorldToScreenPoint(transform.position);
            pos.x *= UIManager.Instance.UICamera.orthographicSize;
            pos.y *= UIManager.Instance.UICamera.orthographicSize;
            mUiTips.GetComponentInChildren<UiFightTips>().Show(mCurInfo, mLayer, new Vector3(pos.x - Global.screenWidth / 2, pos.y - Global.screenHeight / 2 + 100, 0));
        }
    }

    private void OnMouseExit()
    {
        if (mUiTips != null)
        {
            Vector3 mMousePoint = mZCamera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 pos = transform.position;
            // The tooltip is hidden only if the mouse lies outside a box that is centred on the
            // object's x and extends upward from its y by the collider size.
            if (
                pos.x - mColliderSize.x / 2 > mMousePoint.x ||
                pos.x + mColliderSize.x / 2 < mMousePoint.x ||
                pos.y + mColliderSize.y < mMousePoint.y ||
                pos.y > mMousePoint.y)
            {
                mUiTips.GetComponentInChildren<UiFightTips>().Disappear();
            }
        }
    }
}
