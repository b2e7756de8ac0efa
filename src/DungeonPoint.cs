using UnityEngine;
using ObneTra;

/// <summary>
/// Script of a map's teleport point (scene object "DungeonPoint", added by GameClient.onMapLoaded).
/// A touch on it walks the player there; Actor.OnStop then opens the dungeon board.
/// </summary>
public class DungeonPoint : MonoBehaviour
{
    void OnMouseUp()
    {
        GameObject player = GameClient.Instance.PlayerObject;
        if (player == null)
        {
            return;
        }
        Actor actor = player.GetComponentInChildren<Actor>();
        if (actor != null)
        {
            actor.ClearFlags();
            actor.openDungeonUI = true;
            actor.MoveTo(transform.position);
        }
    }
}
