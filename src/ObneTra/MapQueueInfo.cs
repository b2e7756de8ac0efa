/*
 * Pairs a map id with the list of other queued players, storing the given list reference.
 */
using System.Collections.Generic;
using System.Runtime;

namespace ObneTra
{
	///排队地图信息
	public class MapQueueInfo
	{
		public int mMapId;
		public List<MapPlayerInfo> mOtherPlayer;
		
		public MapQueueInfo(int mapid, List<MapPlayerInfo> players) 
		{ 
			mMapId = mapid; 
			mOtherPlayer = players;
		}
	};
}
