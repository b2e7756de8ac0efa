// Stand-in for NGUI's SpringPosition (2.0.x): the object reaches the target at the spring's first
// Update; the spring turns itself off at the Update after.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;

    private bool mArrived = false;

    void Update()
    {
        if (mArrived)
        {
            enabled = false;
            return;
        }
        if (worldSpace)
            transform.position = target;
        else
            transform.localPosition = target;
        mArrived = true;
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null)
            sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.mArrived = false;
        sp.enabled = true;
        return sp;
    }
}
