/*
 * Sets the attached sprite to the wallpaper stored in PrefsManager: Start maps the stored sequence
 * to a sprite name, and setWallPaperSprite loads the atlas holding that name and sizes the sprite
 * pixel-perfect.
 */
using UnityEngine;

public class MainBackGround : MonoBehaviour {

	private UISprite mBackSprite;
	
	// Use this for initialization
	void Start () 
	{
		mBackSprite = GetComponent<UISprite>();

		int wallpaper = PrefsManager.Instance.getWallPaperSeq();

		string _key = "WallPaper_0000";

		// Sequence 0 to 6 maps to WallPaper_0001 to WallPaper_0007; any other value keeps
		// WallPaper_0000.
		if (wallpaper  == 0)
		{
			_key = "WallPaper_0001";	
		}
		else if (wallpaper  == 1)
		{
			_key = "WallPaper_0002";	
		}
		else if (wallpaper  == 2)
		{
			_key = "WallPaper_0003";	
		}
		else if (wallpaper  == 3)
		{
			_key = "WallPaper_0004";	
		}
		else if (wallpaper  == 4)
		{
			_key = "WallPaper_0005";	
		}
		else if (wallpaper  == 5)
		{
			_key = "WallPaper_0006";	
		}
		else if (wallpaper  == 6)
		{
			_key = "WallPaper_0007";	
		}
		
		
	
		if ( !string.IsNullOrEmpty(_key) )
		{
			setWallPaperSprite(_key);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void setWallPaperSprite(string name)
	{
		UIAtlas atlas  = null;

		// Each atlas holds two sprites, chosen by the digits in the name, e.g. WallPaper_0004
		// loads Wallpaper3 Atlas; a name matching none leaves the atlas null.
		if ( name.Contains("0000") || name.Contains("0001") )
		{
			atlas = Resources.Load("image/wallpaper/Wallpaper1 Atlas", typeof(UIAtlas)) as UIAtlas;
		}
		else if ( name.Contains("0002") || name.Contains("0003") )
		{
			atlas = Resources.Load("image/wallpaper/Wallpaper2 Atlas", typeof(UIAtlas)) as UIAtlas;
		}
		else if ( name.Contains("0004") || name.Contains("0005") )
		{
			atlas = Resources.Load("image/wallpaper/Wallpaper3 Atlas", typeof(UIAtlas)) as UIAtlas;
		}		
		else if ( name.Contains("0006") || name.Contains("0007") )
		{
			atlas = Resources.Load("image/wallpaper/Wallpaper4 Atlas", typeof(UIAtlas)) as UIAtlas;
		}

		mBackSprite.atlas = atlas;
		mBackSprite.spriteName = name;
		mBackSprite.MakePixelPerfect();
	}	


}
