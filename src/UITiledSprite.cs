/*
 * Reuses the sliced sprite's behaviour but reports its draw type as tiled.
 */
using UnityEngine;


/// <summary>
/// Simple tiled sprite.
/// </summary>
[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
    public override UISprite.Type type { get { return UISprite.Type.Tiled; } }
}
