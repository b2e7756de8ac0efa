/*
 * Keeps a UI sprite over its target's screen position, raised 170 units. For example, on an
 * 800×600 screen with orthographic size 1, a target at the screen centre lands at (0, 170, 20).
 */
using UnityEngine;
using ObneTra;

public class ActorFindWay:MonoBehaviour {
	//指这条路指向谁
	public GameObject mTarget;
	
	void Update(){
		if(GetComponent<UISprite>().enabled && mTarget != null){
			Vector3 target = mTarget.transform.position;
			Camera cam = Camera.mainCamera;
			if(cam){
				Vector3 playerPos = cam.WorldToScreenPoint(target);
				
				playerPos.x *= UIManager.Instance.UICamera.orthographicSize;
				playerPos.y *= UIManager.Instance.UICamera.orthographicSize;
				
				gameObject.transform.localPosition = new Vector3(playerPos.x - Global.screenWidth / 2f, playerPos.y - Global.screenHeight / 2f + 170, 20);
			}
		}
	}
}
