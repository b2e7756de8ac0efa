// Stand-in for ex2D's exSpriteAnimState (v1): the playing state of one clip of an exSpriteAnimation.
public class exSpriteAnimState
{
    public string name;
    public float speed = 1f;
    // Seconds one pass of the clip takes at speed 1; a blank clip has no frames.
    public float length = 0f;

    public exSpriteAnimState(string name)
    {
        this.name = name;
    }
}
