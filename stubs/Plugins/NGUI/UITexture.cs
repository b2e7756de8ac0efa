// Stand-in for NGUI's UITexture (2.0.x): a widget showing a whole texture.
public class UITexture : UIWidget
{
}
