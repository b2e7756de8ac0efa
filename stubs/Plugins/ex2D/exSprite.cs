// Stand-in for ex2D's exSprite (v1): a sprite plane; holds its colour.
using UnityEngine;

public class exSprite : exPlane
{
    public Color color = Color.white;
}
