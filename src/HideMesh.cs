/*
 * Deactivates this GameObject and all its children on Awake.
 */
using UnityEngine;

public class HideMesh : MonoBehaviour {
	void Awake()
	{
		gameObject.SetActiveRecursively(false);
	}
}
