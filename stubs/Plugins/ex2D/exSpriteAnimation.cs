// Stand-in for ex2D's exSpriteAnimation (v1): plays frame clips by name. The art is missing, so any
// clip asked for exists, blank (no frames): it is over as soon as it is played.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
    private Dictionary<string, exSpriteAnimState> mStates = new Dictionary<string, exSpriteAnimState>();
    private exSpriteAnimState mCurrent;
    private float mStartTime;

    public exSpriteAnimState GetAnimation(string name)
    {
        exSpriteAnimState state;
        if (!mStates.TryGetValue(name, out state))
        {
            state = new exSpriteAnimState(name);
            mStates[name] = state;
        }
        return state;
    }

    public void Play(string name)
    {
        mCurrent = GetAnimation(name);
        mStartTime = Time.time;
    }

    public bool IsPlaying(string name)
    {
        return mCurrent != null && mCurrent.name == name
            && (Time.time - mStartTime) * mCurrent.speed < mCurrent.length;
    }
}
