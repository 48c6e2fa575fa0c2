// Stand-in for the asset-store "Sprite Mask" component the game uses (a global SpriteMask, not Unity's):
// the masked area's size and pivot. Nothing is drawn, so the values are only kept.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
	public Vector2 size;
	public Vector2 pivot;
}
