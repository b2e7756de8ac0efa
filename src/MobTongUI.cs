/*
 * Page-set window that closes itself when its "close" child is clicked.
 */
using UnityEngine;
using ObneTra;

public class MobTongUI : UIPageSet
{
	
	void Start () {

	}
	
	void Update () {
	
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		switch(obj.name)
		{
		case "close":
			UIManager.Instance.CloseUi(gameObject.name);
			break;
		}
	}

}
