/*
 * Turns touches into OnMouseDown and OnMouseUp messages on this object, so touch input reuses the
 * mouse handlers. Start picks the fight camera while a fight render is active and the main camera
 * otherwise. A touch starts a press only if the scene accepts input, the UI camera's ray hits
 * nothing, and the chosen camera's ray hits this object's first BoxCollider. mTouchBegin then
 * waits for the first touch to end.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour {
	protected bool mTouchBegin = false;
	private BoxCollider mTouchCollider = null;
	private bool mCheckCollider = false;
	private Camera mCamera = null;
	// Use this for initialization
	virtual public void Start () {
		if (ObneTra.GameClient.Instance.MyDungeon.m_FightRender.FightState != ObneTra.FightRender.FightRenderState.Exit)
			mCamera = ObneTra.GameClient.Instance.MyDungeon.m_FightRender.CurFightCamera;
		else
			mCamera = Camera.mainCamera;
	}
	
	// Update is called once per frame
	virtual public void Update () {
		if (Input.touches.Length > 0) {
			if(mTouchBegin == true)
			{
				if(Input.touches[0].phase == TouchPhase.Ended)
				{
					gameObject.SendMessage("OnMouseUp");
					mTouchBegin = false;
				}	
			}else
			{
				if(Input.touches[0].phase == TouchPhase.Began)
				{
					if(ObneTra.UIManager.Instance.m_bSceneWhirl==true)
					{
						// The collider lookup runs only once, and a null result is cached as well,
						// so an object without a BoxCollider never responds.
						if(mCheckCollider == false)
						{
							mTouchCollider = gameObject.GetComponentInChildren<BoxCollider>();
							mCheckCollider = true;
						}
						
						if( mTouchCollider!=null && mCamera != null)
						{
							Ray mTouchRay = ObneTra.UIManager.Instance.UICamera.ScreenPointToRay(Input.touches[0].position);
							RaycastHit uiHit = new RaycastHit();
							if (!Physics.Raycast(mTouchRay, out uiHit))
							{
								Ray willHit = mCamera.ScreenPointToRay(Input.touches[0].position);
								RaycastHit hit = new RaycastHit();
								if (Physics.Raycast(willHit, out hit))
								{
									if(hit.collider == mTouchCollider)
									{
										gameObject.SendMessage("OnMouseDown");
										mTouchBegin = true;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
