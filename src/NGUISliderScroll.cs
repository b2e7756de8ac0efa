/*
 * Resets its UISlider to zero when told of a new message and ignores scroll events.
 */
using UnityEngine;

public class NGUISliderScroll : MonoBehaviour 
{
    UISlider sliderScript;
	// Use this for initialization
	void Start () 
    {
        sliderScript = this.gameObject.GetComponent<UISlider>();
	}

    public void OnNewMessage()
    {
        sliderScript.sliderValue = 0;
    }

    void OnScroll(float val)
    {
    }
}
