/*
 * Drives a two-layer health bar: one slider jumps to the new value at once, while the slider named
 * ProgressBar1 falls toward it frame by frame. Init or InitEx must set the maximum before Start
 * reads it, and Start must run before Change, which uses the slider that Start finds.
 */
using UnityEngine;
using ObneTra;

///
/// 气血 根据不同的血值改变血条
///
public class ChangeBloodBar:MonoBehaviour
{
	float m_fMaxValue;
	float m_fCurValue;
	float m_fValue;
	
	
	UISlider m_slider1;
	UISlider m_slider2;	
	
	bool m_bStartChange = false;
	
	float m_fChaneV;
	
	void Start()
	{
		UISlider[] sliders = gameObject.GetComponentsInChildren<UISlider>();
		
		foreach (UISlider slider1 in sliders)
		{
			if( slider1.name == "ProgressBar1")
			{
				m_slider1 = slider1;
				m_slider1.sliderValue = m_fValue/m_fMaxValue;
			}
			else
			{
				m_slider2 = slider1;
				m_slider2.sliderValue = m_fCurValue/m_fMaxValue;
			}
		}
		
		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
		foreach (UISprite	sp in sprites)
		{
			 if(sp.name == "Foreground")
			 {
				 sp.color = new Color(1f, 0.5f, 0.3f, 1f);
			 }
			 else if( sp.name == "ForegroundEx")
			 {
				 sp.color = Color.red;
			 }
		}
	}
	
	//初始化
	public void Init(int nMax)
	{
		
		m_fMaxValue = nMax;
		m_fValue = nMax;
		m_fCurValue = nMax;
		m_bStartChange = false;
		
	}
		
	public void InitEx(int nMax, int nCur)
	{
		
		m_fMaxValue = nMax;
		m_fValue = nCur;
		m_fCurValue = nCur;
		m_bStartChange = false;
		
	}
	
	public void Change(int fCur)
	{

		m_fCurValue = fCur;
		// The gap is split into 30 steps, one per frame. With max 100, trailing 100 and
		// Change(70), the step is 1 and the trailing bar takes 30 frames. If the new value is not
		// below the trailing one, Update only clears the flag.
		m_fChaneV = (m_fValue-fCur)/30;
		
		m_bStartChange = true;
		
		m_slider2.sliderValue = m_fCurValue/m_fMaxValue;
	}
	
	// Update is called once per frame
	void Update () {
		
		//动态修改大小效果
		if (m_bStartChange)
		{			
		
			// 取得数值
			if(m_fCurValue < m_fValue)
			{			
				m_fValue -= m_fChaneV;
			
				m_slider1.sliderValue = m_fValue/m_fMaxValue;
			}
			else
			{
				m_bStartChange = false;
			}
		}
	}
}
