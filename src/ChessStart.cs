using UnityEngine;

/// <summary>The chess scene's start: adds the Game subclass for Game.mode to this object.</summary>
public class ChessStart : MonoBehaviour
{
    void Awake()
    {
        if (Game.mode == Game.Mode.MutiPlayerGame) Game.instance = gameObject.AddComponent<MutiPlayerGame>();
        else if (Game.mode == Game.Mode.EndGame) Game.instance = gameObject.AddComponent<NetEndGame>();
        else Game.instance = gameObject.AddComponent<SingePlayerGame>();
    }
}
