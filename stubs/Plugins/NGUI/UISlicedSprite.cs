// Stand-in for NGUI's UISlicedSprite (2.0.x): a nine-sliced UISprite.
public class UISlicedSprite : UISprite
{
}
