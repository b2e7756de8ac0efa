using UnityEngine;

/// <summary>
/// A PC button that carries a number (the arena rank to challenge; -1 none).
/// </summary>
public class UIClickButton : MonoBehaviour
{
    public int mNumber = -1;
}
