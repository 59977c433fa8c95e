/*
 * Builds a scratch-off layer. A writable texture derived from a resource is assigned as the
 * renderer's "_AlphaTex", and while the primary button is held, soft black lines are painted into
 * it each frame. Update maps the pointer into a 480x800 canvas space and hands one segment per
 * frame to Eraser, which paints it and uploads the result. PaintLine weights each pixel near the
 * segment using NearestPointStrict and GaussFalloff. dragStart, dragEnd and preDrag carry the
 * stroke from one frame to the next.
 */
using UnityEngine;

public class EraserTexture : MonoBehaviour {
	
	public UIEventListener	mTouchListner = null;
	public Texture2D mEraserTexture;
	private Vector2 dragEnd;
	private Vector2 dragStart;
	private Vector2 preDrag;
	
	// Use this for initialization
	void Start () {
		// Integer division comes first: a width of 720 gives 720/3*5 = 1200 as the height.
		Screen.SetResolution(Screen.width, Screen.width/3*5, true);
		OnStartEraserTexture();
	}
	
	public void OnStartEraserTexture()
	{
		Texture2D tex = Resources.Load("Textures/EraserTextures") as Texture2D;
		
		// This blank texture is only the second input to CombineTextures, whose alpha per pixel
		// sets how far the result blends toward white; the returned texture replaces it.
		mEraserTexture = new Texture2D(tex.width , tex.height);
		
        mEraserTexture = CombineTextures( tex , mEraserTexture );
		mEraserTexture.filterMode = FilterMode.Bilinear;
		
		gameObject.renderer.material.SetTexture("_AlphaTex", mEraserTexture);	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Rect mCanvas = new Rect(0f, 0f, 480f, 800f);;
		
		Vector2 mousePos =  Input.mousePosition;
		 
		
		// Mirrors x and then scales both axes by 0.7: on a 480-wide screen, a press at (100, 300)
		// becomes (266, 210).
		mousePos.x =  Screen.width - mousePos.x;
		
		mousePos.x = mousePos.x *0.7f;
		mousePos.y = mousePos.y *0.7f;
		
		
		if (Input.GetKeyDown("mouse 0")) 
		{
			if(mCanvas.Contains(mousePos))
			{
				dragStart = mousePos - new Vector2(mCanvas.x, mCanvas.y);
				// Flips y against the canvas height, so 210 becomes 590 before rounding.
				dragStart.y = mCanvas.height - dragStart.y;
				dragStart.x = Mathf.Round(dragStart.x);
				dragStart.y = Mathf.Round(dragStart.y);
				
				dragEnd = mousePos - new Vector2(mCanvas.x, mCanvas.y);
				dragEnd.x = Mathf.Clamp(dragEnd.x, 0, mCanvas.width);
				dragEnd.y = mCanvas.height - Mathf.Clamp(dragEnd.y, 0, mCanvas.height);
				dragEnd.x = Mathf.Round(dragEnd.x);
				dragEnd.y = Mathf.Round(dragEnd.y);
				preDrag = dragEnd;
			}			
			else
			{
				// A zero dragStart marks the press as outside the canvas, and the held branch then
				// returns early for the rest of that stroke.
				dragStart = Vector3.zero;
			}
		}
		
		if (Input.GetKey("mouse 0")) 
		{
			if(dragStart == Vector2.zero)
				return;
			
			dragEnd = mousePos - new Vector2(mCanvas.x, mCanvas.y);
			dragEnd.x = Mathf.Clamp(dragEnd.x, 0, mCanvas.width);
			dragEnd.y = mCanvas.height - Mathf.Clamp(dragEnd.y, 0, mCanvas.height);
			dragEnd.x = Mathf.Round(dragEnd.x);
			dragEnd.y = Mathf.Round(dragEnd.y);
			
			// preDrag still holds the previous frame's end point here (the press point itself on the
			// press frame), so each frame paints the segment joining the two positions.
			Eraser( dragEnd , preDrag );
			
		}
		
		// Skipped when the held branch returned early, so preDrag then keeps its older value.
		preDrag = dragEnd;
	}

	private void Eraser(  Vector2 p1, Vector2 p2 )
	{
		// With no previous point the segment collapses to the single point p1.
		if(p2 == Vector2.zero)
			p2 = p1;
		
		PaintLine( p1 , p2, 10,  Color.black, 100, mEraserTexture);
		// Apply uploads the changed pixels once per painted segment.
		mEraserTexture.Apply();
	}
	
	/// <summary>
	/// Reads and writes only the segment's bounding box, grown by rad and clamped to the texture.
	/// Example: from (100,100) to (120,100) with rad 10 gives x 90..130, y 90..110, a 40x20 block.
	/// </summary>
	public  Texture2D PaintLine( Vector2 from, Vector2 to, float rad, Color col, float hardness, Texture2D tex  )
	{
		float blurRadius = rad;
		
		float bottom = Mathf.Clamp( Mathf.Min( from.y , to.y) - blurRadius , 0, tex.height );
		float left = Mathf.Clamp( Mathf.Min( from.x , to.x) - blurRadius , 0, tex.width );
		
		float top = Mathf.Clamp( Mathf.Max(from.y, to.y) + blurRadius , 0, tex.height );
		float right = Mathf.Clamp( Mathf.Max(from.x, to.x) + blurRadius , 0, tex.width );
		float width = right - left;
		float height = top - bottom;
		
		float blurRadiusSqr = (rad+1) * (rad+1);
		
		Color[] cols = tex.GetPixels( (int)left,(int) bottom, (int)width, (int)height, 0 );
		
		Vector2 start = new Vector2( left, bottom);
		
		for( int y=0; y<(int)height; y++ )
		{
		  for( int x=0; x<(int)width; x++ )
		  {
			
			// Measures from the pixel centre in texture coordinates.
			Vector2 pixelPos =  new Vector2((x +0.5f),  (y+0.5f)) + start;
			Vector2 p =  NearestPointStrict( from, to, pixelPos );
			float d = (pixelPos - p).sqrMagnitude;
			
			if(  d > blurRadiusSqr  )
			  continue;
			
			// Color.Lerp clamps its weight to 1, so with hardness 100 the core of the line is
			// replaced outright and only the fringe blends.
			d = GaussFalloff( Mathf.Sqrt(d), rad) * hardness;
						
			Color rtColor = d > 0 ? Color.Lerp( cols[ y * (int)width + x ] , col, d ) : cols[ y * (int)width + x ];
			
			cols[ y * (int)width + x ] =  rtColor;
		  }
		}
		
		tex.SetPixels((int)start.x, (int)start.y, (int)width, (int)height, cols, 0);
		
		return tex;
	}
		
	// Fades out smoothly over a normalized distance
	public float GaussFalloff( float distance, float inRadius)
	{
	   // Distance 0 gives about 0.94 and distance equal to the radius about 0.0026; times hardness
	   // 100 these become a full replace and about 0.26.
	   return Mathf.Clamp01(Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
	}
	
	/// <summary>
	/// Projects point onto the line through the two ends and clamps the result between them, giving
	/// the nearest point on the segment; when the two ends coincide, that point is the start.
	/// </summary>
	public Vector3  NearestPointStrict(  Vector3 lineStart,  Vector3 lineEnd,  Vector3 point)
	{
	  Vector3 fullDirection = lineEnd - lineStart;
	  if (fullDirection == Vector3.zero)
	    return lineStart;
	  Vector3 lineDirection = Vector3.Normalize(fullDirection);
	    float closestPoint = Vector3.Dot((point - lineStart), lineDirection) / Vector3.Dot(lineDirection,lineDirection);
	   return lineStart + Mathf.Clamp(closestPoint, 0.0f, Vector3.Magnitude(fullDirection)) * lineDirection;
	}
	
	void test( GameObject go , Vector2 delta)
	{
		
	}
	
	/// <summary>
	/// Creates an RGBA32 texture the size of the base and moves each base pixel, alpha included,
	/// toward white by the alpha of the matching pixel in the second texture; the second texture
	/// needs at least as many pixels. An alpha of 0.5 over black gives mid grey.
	/// </summary>
	public static Texture2D CombineTextures( Texture2D aBaseTexture, Texture2D aToCopyTexture  )
    {
        
        int startX = aBaseTexture.width;
        int startY = aBaseTexture.height;
        
		Texture2D  newTexture = new Texture2D(startX, startY, TextureFormat.RGBA32, false);
 
        Color[] baseTextureColors = aBaseTexture.GetPixels();
        Color[] toCopyTextureColors = aToCopyTexture.GetPixels();
 
        Color[] newTextureColors = new Color[baseTextureColors.Length];
 
        for (int i = baseTextureColors.Length - 1; i >= 0; i--)
			newTextureColors[i] = Color.Lerp( baseTextureColors[i] , Color.white , toCopyTextureColors[i].a );
	    
		
        newTexture.SetPixels(newTextureColors);
		
        newTexture.Apply(false);
		
		return newTexture;
    }
}
