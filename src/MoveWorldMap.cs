/*
 * Drags mMap by each drag delta, then clamps its local position so the 960×640 half-extent map
 * keeps covering the screen.
 */
using UnityEngine;

public class MoveWorldMap : MonoBehaviour 
{
	public GameObject mMap;

	void OnDrag(Vector2 delta)
	{
        float mMapWidth = 960.0f;
        float mMapHeight = 640.0f;
		Vector3 tmpPos = mMap.transform.localPosition;
		  
		tmpPos += new Vector3(delta.x, delta.y, 0.0f);

		delta.x *= ObneTra.UIManager.Instance.UICamera.orthographicSize;
		delta.y *= ObneTra.UIManager.Instance.UICamera.orthographicSize;
		float width = ObneTra.Global.screenWidth;
		float height = ObneTra.Global.screenHeight;
		

		// With a 960-wide screen, x stays within [-480, 480]; a drag to x 600 stops at 480.
		if (tmpPos.x > mMapWidth - width/2)
		{
			tmpPos.x = mMapWidth - width/2;
		}
		else if (tmpPos.x < -mMapWidth + width/2)
		{
			tmpPos.x = -mMapWidth + width/2;
		}
		if (tmpPos.y > mMapHeight - height/2)
		{
			tmpPos.y = mMapHeight - height/2;
		}
		else if (tmpPos.y < -mMapHeight + height/2)
		{
			tmpPos.y = -mMapHeight + height/2;
		}
		mMap.transform.localPosition = tmpPos;
	}
}
