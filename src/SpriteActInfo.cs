/// <summary>
/// Attack frame data of a 2D figure, read from its "FrameInfo_*" and "ActInfo_*" children: the
/// key frame of the attack, the attack and damage distances and their x offsets.
/// </summary>
public class SpriteActInfo
{
    public int mKeyFrame;
    public int mAttackDis;
    public int mAttackOff;
    public int mDamDis;
    public int mDamOff;
}
