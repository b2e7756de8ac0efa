using UnityEngine;

/// <summary>
/// The guide figure (tagged "tagGuid"); while it is locked, taps on NPCs are ignored.
/// </summary>
public class UiGuiderWalker : MonoBehaviour
{
    public bool mLocked = false;

    public bool IsLocked()
    {
        return mLocked;
    }
}
