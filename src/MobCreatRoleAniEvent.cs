using ObneTra;
using UnityEngine;


public class MobCreatRoleAniEvent : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Relays an animation end event, with its type, to the parent; nothing fails if the parent has
    /// no aniEnd handler.
    /// </summary>
    private void aniEnd(int type)
    {
        gameObject.transform.parent.SendMessage("aniEnd",type,SendMessageOptions.DontRequireReceiver);
    }
}
