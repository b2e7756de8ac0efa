using UnityEngine;

/// <summary>
/// Pops a critical-hit number: the label starts at 1.5 times its size and shrinks back within
/// 0.3 seconds.
/// </summary>
public class UIPopoFont : MonoBehaviour
{
    private const float POP_TIME = 0.3f;
    private const float POP_SCALE = 1.5f;

    private Vector3 mOrgScale;
    private float mStartTime;

    void Start()
    {
        mOrgScale = transform.localScale;
        mStartTime = Time.time;
        transform.localScale = mOrgScale * POP_SCALE;
    }

    void Update()
    {
        float t = (Time.time - mStartTime) / POP_TIME;
        if (t >= 1f)
        {
            transform.localScale = mOrgScale;
            enabled = false;
            return;
        }
        transform.localScale = mOrgScale * (POP_SCALE - (POP_SCALE - 1f) * t);
    }
}
