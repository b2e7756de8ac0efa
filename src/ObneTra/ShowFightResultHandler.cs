/*
 * Stores fight-result parameters and forwards its callback, with itself, to GameClient; msg is not
 * used.
 */
using UnityEngine;

namespace ObneTra
{ 
	public class ShowFightResultHandler
	{
		public string mParam;
		public ulong mID;
		public int mOldMapID;
		public ShowFightResult mResult;
		
		public ShowFightResultHandler()
		{
			mParam = string.Empty;
			mID = 0;
			mOldMapID = 0;
		}
		
		public void onCallback(string msg,bool isFight)
		{
			GameClient.Instance.onShowFightResultCallback(isFight, this);
		}
	}	
	
	
}
