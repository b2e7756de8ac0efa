using UnityEngine;

/// <summary>
/// Script of the "glowCamera" that GameClient puts under the main camera to draw the selected-
/// effect layer with a glow. The glow is a drawing pass only; it keeps no state.
/// </summary>
public class Glow : MonoBehaviour
{
}
