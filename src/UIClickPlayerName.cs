using UnityEngine;
using ObneTra;

/// <summary>
/// Carries a player index for a clickable name. -1 means no player has been set.
/// </summary>
public class UIClickPlayerName : MonoBehaviour {

	public GameObject mParentObj;
	
	public int mPlayerIndex = -1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
