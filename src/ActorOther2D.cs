/*
 * Adds public runSpeed and gravity settings to Actor2D, with no behaviour of its own.
 */
using UnityEngine;

public class ActorOther2D : Actor2D
{
	public float   runSpeed;
 	public float   gravity; 
}
