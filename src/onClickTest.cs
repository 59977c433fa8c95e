/*
 * Paints onto a texture. Start alpha-blends a blank 960×640 texture over the loding_bg resource to
 * create the paint target. Each press stamps the br texture, 100 pixels square, at the mouse
 * position onto that target, shows the result on obj and writes the mouse x into the label.
 */
using UnityEngine;

public class onClickTest : MonoBehaviour {

	public UITexture obj;


	private Texture2D texture;

	public UITexture br;
	
	 private Texture2D backup;
    

	public UILabel lable;

    public static Texture2D CombineTextures(Texture2D aBaseTexture, Texture2D aToCopyTexture)
    {
        int baseWidth = aBaseTexture.width;
        int baseHeight = aBaseTexture.height;
        Texture2D combinedTexture = new Texture2D(baseWidth, baseHeight, TextureFormat.RGBA32, false);
        Color[] baseColors = aBaseTexture.GetPixels();
        // Pixels are paired by index, so the copied texture needs at least as many pixels as the
        // base; the result takes the base's size.
        Color[] textureColors = aToCopyTexture.GetPixels();
        Color[] combinedColors = new Color[baseColors.Length];
        for (int i = 0, length = baseColors.Length; i < length; i++)
        {
            // Blends by the top pixel's alpha: alpha 1 takes the top colour, 0 keeps the base, and
            // 0.5 averages the two.
            combinedColors[i] = Color.Lerp(baseColors[i], textureColors[i], textureColors[i].a);
        }

        combinedTexture.SetPixels(combinedColors);
        combinedTexture.Apply(false);
        return combinedTexture;
    }

	// Use this for initialization
	void Start () 
	{


		texture = Resources.Load("loding_bg") as Texture2D;

        backup = new Texture2D(960, 640);
		 
		backup = CombineTextures(texture, backup);
		




	}
	
	// Update is called once per frame
	void Update () {
	}



	void OnDestroy()
	{
		UDebug.Log ("???? ");
	}
	
	void OnClick()
	{

	}




    void AddToStencil(Texture2D stencil, Texture2D brush, Vector2 brushPosition, int brushSizePixels)
    {  // draws brush on top of the stencil at the position provided
        int baseWidth = stencil.width;
        int baseHeight = stencil.height;
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    baseWidth,
                    baseHeight,
                    0,
                    RenderTextureFormat.ARGB32);
        // Copies the stencil into a temporary render target and draws there in pixel coordinates
        // with a bottom-left origin, which matches Input.mousePosition.
        Graphics.Blit(stencil, renderTex);
        RenderTexture.active = renderTex;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0, baseWidth, 0, baseHeight);
        float brushOffset = (float)brushSizePixels / 2;

        // Centres the brush: size 100 at (300, 200) draws in the rect starting at (250, 150).
        Graphics.DrawTexture(new Rect(brushPosition.x - brushOffset,
                              brushPosition.y - brushOffset,
                              brushSizePixels, brushSizePixels), brush);
        // Reads the active target back into the stencil and uploads it; the matrix and the active
        // target are then restored and the temporary texture is released.
        stencil.ReadPixels(new Rect(0, 0, baseWidth, baseHeight), 0, 0, true);
        stencil.Apply();
        GL.PopMatrix();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(renderTex);
    }


	void OnPress(bool isDown)
	{
		
		if(isDown)
		{

			lable.text = Input.mousePosition.x.ToString ();

			AddToStencil(backup, (br.mainTexture as Texture2D), Input.mousePosition, 100);
			obj.mainTexture = backup;
			
		}

	}
	
	
	void OnDoubleClick()
	{
		
		
		
		
	}
	
	
	void OnDrag(Vector2 delta)
	{
		
		
	}
	
	
	
	
	
}
