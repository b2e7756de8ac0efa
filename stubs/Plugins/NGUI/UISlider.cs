// Stand-in for NGUI's UISlider (2.0.x): holds its value, 0..1.
using System;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    private float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set { mValue = Math.Clamp(value, 0f, 1f); }
    }
}
