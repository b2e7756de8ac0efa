/*
 * Holds one tile, its target local position, and whether it has arrived.
 */
using UnityEngine;

namespace ObneTra
{
	internal class sMoveInfo
	{
		public GameObject obj;
		public Vector3 pos;
		public bool over;
		
		public sMoveInfo()
		{
			over = false;
		}
	}
}
