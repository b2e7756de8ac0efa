/*
 * Holds two public music URL strings, one for battle, with no logic.
 */
using UnityEngine;

public class MusicInfo  {
	
	public string mMusicUrl;
	public string mBattleMusicUrl;
}
