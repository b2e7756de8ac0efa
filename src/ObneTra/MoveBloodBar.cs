/*
 * Holds attack and hit effect settings in EffectInfo, and keeps a UI panel above a target object
 * in MoveBloodBar. SetNpcObj supplies the target, panel and camera. From then on Update
 * repositions the panel each frame, and destroys this object once the target is gone.
 */
using UnityEngine;

namespace ObneTra{
	public class EffectInfo{
		public eAttackType eAttackType;
		
		public string m_strAEffect;  //攻击特效	
		public eAEffectPos m_eAEffectPos;
		public bool m_bAEffectLoop = false;//播放是否循环
		
		public string m_strDEffect;  //被攻击方特效
		public eDEffectPos m_eDEffectPos;
		public bool m_bDEffectLoop = false;//播放是否循环
	};
	
	public class MoveBloodBar : MonoBehaviour {
		
	    private GameObject mTarget;
		private UIPanel mPanel;
		private Camera mCamera;
		
		void Awake()
		{
		    mTarget = null;
			mPanel = null;
			mCamera = null;
		}
		
		public void SetNpcObj(GameObject target, Camera cam)
		{
			mTarget = target;
			mPanel = gameObject.GetComponentInChildren<UIPanel>();
			mCamera = cam;
		}
		
		public void SetPos()
		{
			Vector3 vPos = mTarget.transform.position;
			float zoomVal = 8f;
			
			if(mCamera)
			{
				if(GameClient.Instance.isGame3D)
				{
					Actor actor = mTarget.GetComponentInChildren<Actor>();
					vPos.y += actor.height;
				}
				else
					vPos.y += 160 + 65 * (GameClient.Instance.ActorZoom - 1);
				
				Vector3 sPos = mCamera.WorldToScreenPoint(vPos);
				
				sPos.x *= UIManager.Instance.UICamera.orthographicSize;
				sPos.y *= UIManager.Instance.UICamera.orthographicSize;
					
				mPanel.gameObject.transform.localScale = new Vector3(Global.ZoomVal, Global.ZoomVal, 1f);
				
				// A negative z means the point is behind the camera, so the panel is parked
				// off-screen; otherwise its coordinates are shifted so that the screen centre is
				// 0,0.
				if(sPos.z >= 0)
				{
					//屏幕坐标体系转0,0点在屏幕中央需要进行坐标变更
					if(!Global.IsAndroid)
					{
						mPanel.gameObject.transform.localPosition = new Vector3((sPos.x - Global.screenWidth/2)*Global.ZoomVal, (sPos.y-Global.screenHeight/2 + zoomVal)*Global.ZoomVal, 20f);
					}
					else
					{
						mPanel.gameObject.transform.localPosition = new Vector3((sPos.x - Global.screenWidth/2), (sPos.y-Global.screenHeight/2 + zoomVal), 20f);
					}
				}
				else
				{
					//放外面
					mPanel.gameObject.transform.localPosition = new Vector3(-3000f, -3000f, 20f);
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
			
			// A destroyed Unity object compares equal to null, so this branch stops once the
			// target is destroyed.
			if(mTarget != null)
			{
				//计算位置
				SetPos();
			}
			else if(this != null && gameObject != null)
			{
				Destroy(gameObject);
			}
		}
	}
}
