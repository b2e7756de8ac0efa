/*
 * Plain data component tagging an object with a display name, actor type and index.
 */
using UnityEngine;

namespace ObneTra {
	public class ActorInfo : MonoBehaviour {
		public string displayname;
		
		public EActorType etype;
		
		public int index;
	}
}
