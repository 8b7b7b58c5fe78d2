// Stand-in of NcUvAnimation, the board-effect component of an asset package.
using UnityEngine;

public class NcUvAnimation : MonoBehaviour
{
    // The effect's colour choices (set in the editor in the real scene).
    public Color[] cols = { Color.white, Color.yellow, Color.red, Color.green };
    // The material colour last set.
    public Color color = Color.white;

    public void SetMaterialColor(Color color) { this.color = color; }
}
