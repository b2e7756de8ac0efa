/*
 * Row component holding a name; MobTongApplyUI stores family names here.
 */
using UnityEngine;

public class TongUIMemberInfo : MonoBehaviour {
	
	public string playername; //玩家名字
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
