using UnityEngine;

public class ActorWayMark : MonoBehaviour
{
	public float life;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The waypoint marker removes itself after life seconds.
		life -= Time.deltaTime;
		if(life < 0)
		 Destroy(gameObject);
	}
}
