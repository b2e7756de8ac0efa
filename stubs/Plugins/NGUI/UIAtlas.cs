// Stand-in for NGUI's UIAtlas (2.0.x): the sprite sheet a UISprite draws from; it holds no sprites here.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
