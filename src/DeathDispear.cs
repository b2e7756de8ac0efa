using UnityEngine;
///
/// 死亡消失效果
///
public class DeathDispear : MonoBehaviour
{
	float m_nAlpha;
	
	bool m_bIsOver;
	
	float mfTime;
	
	// Use this for initialization
	void Start ()
	{
		m_nAlpha = 1.0f;
		
		Destroy(gameObject, 1.5f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_bIsOver)
		{
			// Alpha falls one unit per second, so the sprites are clear after about a second,
			// before the 1.5 s destroy.
			m_nAlpha -= Time.deltaTime;
			
			if(m_nAlpha <= 0)
			{
				m_nAlpha = 0;
				m_bIsOver = true;
			}
			
			foreach(exSprite sp in gameObject.GetComponentsInChildren<exSprite>())
			{
				sp.color = new Color(1, 1, 1, m_nAlpha);
			}
		}
	}
}
