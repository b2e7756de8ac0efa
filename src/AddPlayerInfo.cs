/*
 * Animates a role-name label rising above its target and destroys the label when the rise ends;
 * the label is shown or hidden according to the global role-name setting. Each frame the offset
 * grows by height/80 until it reaches height/2, which takes about 40 frames. The label is placed
 * at the target's screen position mapped into UI coordinates.
 */
using UnityEngine;
using ObneTra;

public class AddPlayerInfo : MonoBehaviour
{
	private GameObject mTarget = null;
	private float mBeginHeight = 0;
	UILabel mLabel;
	Actor mActor;
	
	public GameObject target
	{
		get { return mTarget; }
		set{ mTarget = value; }
	}

	public Actor actor
	{
		get { return mActor; }
		set{ mActor = value; }
	}

	void Awake()
	{
		mTarget = null;
		mBeginHeight = 0;
		mLabel = gameObject.GetComponent<UILabel>();
	}
	// Update is called once per frame
	void Update ()
	{
		if (!ObneTra.UIManager.Instance.mIsShowRoleName)
		{
			if (mLabel.enabled)
			{
				mLabel.enabled = false;
			}
		}
		else
		{
			if (!mLabel.enabled)
			{
				mLabel.enabled = true;
			}
		}

		// A null actor or a finished rise falls through to the last branch and destroys the label.
		// A missing target also destroys it.
		if(mActor != null && mBeginHeight < mActor.height / 2)
		{
			mBeginHeight += mActor.height / 80;
			if (mTarget != null)
			{
				Vector3 pos = mTarget.transform.position;
				Camera cam = Camera.mainCamera;
				if (cam)
				{
					pos.y = pos.y + mBeginHeight + mActor.height / 2;
		
					Vector3 screenPosition = cam.WorldToScreenPoint(pos);
					screenPosition.x *= ObneTra.UIManager.Instance.UICamera.orthographicSize;
			        screenPosition.y *= ObneTra.UIManager.Instance.UICamera.orthographicSize;
					gameObject.transform.localPosition = new Vector3(screenPosition.x - Global.screenWidth / 2, screenPosition.y - Global.screenHeight / 2, 20);
	
					UILabel label = gameObject.GetComponent<UILabel>();
					label.MakePixelPerfect();
				}
			}else
			{
				if (this != null && gameObject != null)
				{
					GameObject.Destroy(gameObject);
				}
			}
		}else
		{
			GameObject.Destroy(gameObject);
		}
	}
}
