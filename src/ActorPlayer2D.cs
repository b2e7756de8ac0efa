/*
 * Moves the 2D player by mouse click and makes the camera and parallax layers follow it. Update
 * notes a left press and calls Move on release while mbAllowMove is set. Move acts only when the
 * cursor ray hits a collider whose name starts with Layer; it clamps the target in some boss maps
 * and closes two UI windows. UpdateEx runs every frame regardless, placing the camera and each
 * layer described by a LayerInfo, which holds the layer object, its size and its scroll-speed
 * factors.
 */
using UnityEngine;
using ObneTra;

public class LayerInfo
{
	public int  mIndex;
    public float mWidth;
    public float mHeight;
    public GameObject mLayer;
    public float mHSpeedScale;
    public float mVSpeedScale;
}
	
public class ActorPlayer2D : Actor2D
{

	bool  mLeftMouseDown = false;
	
	public override void Start()
	{
		base.Start ();
		mLeftMouseDown = false;

		if (Camera.mainCamera!=null)
		{
			Camera.mainCamera.orthographicSize = Global.orthographicSize;
		}

		if (ObneTra.GameClient.Instance.MyAccount.mMapID  >= 100 )
		{
			var boss = ObneTra.GameClient.Instance.m_curBossFight;
			if(boss!=null && boss.mMainCamera!=null)
				mSprite.renderCamera = boss.mMainCamera;
		}
	}

	/// <summary>
	/// This field is static, so calling SetAllowMove on any instance switches click movement on or
	/// off for every ActorPlayer2D.
	/// </summary>
	public static bool mbAllowMove = true;
	public void SetAllowMove(bool allow)
	{
		mbAllowMove = allow;
	}

	public override void Update()
	{
		base.Update ();

		if(true==mbAllowMove)
		{
			if(Input.GetMouseButtonDown(0) && UIManager.Instance.m_bSceneWhirl)
			{
				mLeftMouseDown = true;
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				if (!Input.GetMouseButtonDown(0) && UIManager.Instance.m_bSceneWhirl)
				{
					Move ();
				}
			    
				if(UIManager.Instance.m_bSceneWhirl)
				{
					UICursor.Instance.ShowCursor("Normal");
				}
				mLeftMouseDown = false;
				
			}
		}

		UpdateEx ();
		
	}

	
	public void UpdateEx()
	{
		if(Camera.mainCamera == null)
		{
			return;
		}
		
		int w = (int)Global.oldscreenWidth;
		int h = (int)Global.oldscreenHeight;
		
		// The integer halving happens before the zoom factor is applied. For example, a width of
		// 1025 gives 512, which is then multiplied by ZoomVal.
		int ww = (int)(w / 2 * Global.ZoomVal);
		int hh = (int)(h / 2 * Global.ZoomVal);
		
		Vector3 pos = gameObject.transform.position;
		pos.y += 150;
		
		// The view centre sits 150 units above the player and is kept at least half a view away
		// from the bottom edge, the left edge and the main layer's right edge.
		if(pos.y < hh)
		{
			pos.y = hh;
		}
		if(pos.x < ww)
		{
			pos.x = ww;
		}
		if(pos.x > SceneManager.Instance.MainLayer.mWidth - ww)
		{
			pos.x = SceneManager.Instance.MainLayer.mWidth - ww;
		}
		
		Transform cam = Camera.main.transform;

        pos.z = cam.position.z;
		// Adding 0.5 and then rounding up turns an x of 100.2 into 101. layerPos keeps the
		// unrounded bottom-left corner of the view.
		Vector3 camPos = new Vector3(Mathf.CeilToInt(pos.x + 0.5f), Mathf.CeilToInt(pos.y + 0.5f), pos.z);
		cam.position = camPos;
        Vector3 layerPos = pos - new Vector3(ww, hh, 0);
		
		foreach(LayerInfo layer in SceneManager.Instance.Layers)
		{
	        // Layer 0 follows that corner exactly while keeping its own z. Other layers scale the
	        // corner by their speed factors: for example, mHSpeedScale 0.5 with a corner x of 400
	        // puts the layer at x 200.
	        if (layer.mIndex == 0)
	        {
	            Vector3 posTmp = layerPos;
	            posTmp.z = layer.mLayer.transform.position.z;
	            layer.mLayer.transform.position = posTmp;
	        }
	        else
	        {
	            Vector3 posTmp = layer.mLayer.transform.position;
	            posTmp.x = layerPos.x * layer.mHSpeedScale;
	            posTmp.y = layerPos.y * layer.mVSpeedScale;
				
	            layer.mLayer.transform.position = posTmp;
		
			}
		}
		
	}


	void Move()
	{
		if(mLeftMouseDown)
		{
			Ray cursorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(cursorRay, out hit))
			{
				double xx = (gameObject.transform.position - hit.point).magnitude;
				if(xx > 1)
				{
					Vector3 dest = hit.point;

					if(hit.collider.gameObject.name.StartsWith("Layer"))
					{


						ObneTra.GameClient.Instance.StopShowAutoFindWay();


						bool bSpeedUpWin = false;
						if(ObneTra.GameClient.Instance.MyAccount.mMapID >= 100 )
						{
							ObneTra.BossFight boss = ObneTra.GameClient.Instance.m_curBossFight;
							if(boss!=null)
							{
								// Outside the move step, a target past m_nMaxX is clamped to
								// m_nMaxX, and ClearFlags is then skipped.
								if(boss.m_curStep != ObneTra.eBF_Step.move)
								{
									if( dest.x > boss.m_nMaxX)
									{
										dest = new Vector3(boss.m_nMaxX, dest.y, dest.z);
										bSpeedUpWin = true;
									}
								}
							}
						}

						MoveTo(dest);
						
						if(!GameClient.Instance.MyDungeon.IsDungeon)
						{
							GameClient.Instance.moveTo(transform.position.x,transform.position.y,dest.x,dest.y);
						}

						if(!bSpeedUpWin)
						{
							ClearFlags();
						}
						
						OnPlaceMark(hit.point);
						
						// close xian wei menu while moving
						MobMainUi main_ui = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MobMainUi;
						if (null != main_ui && main_ui.mGogo.active)
						{
							main_ui.mGogo.SetActiveRecursively(false);
						}
						
						UiBase xiuXingUi = UIManager.Instance.getwindowui("MobXiuXingUI");
						if(xiuXingUi!=null)
						{
							UIManager.Instance.CloseUi("MobXiuXingUI");
						}
					}
				}
			}
		}
	}
	
	public override void CanMove (bool ok)
	{
		mLeftMouseDown = ok;
	}
}
