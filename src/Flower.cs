/*
 * Holds one planted flower's values as converted from server data, picks its sprite from its item
 * info and grow points, and shows grow-state and action effects. initFlower looks up the item info
 * and then builds a sprite name whose last part is the grow state derived from _growPoint.
 * Building that name also replaces the grow-state effect and turns the wobble tween on or off. The
 * atlas is loaded from Resources first, then from the asset bundle, and otherwise a placeholder
 * sprite is used.
 */
using UnityEngine;
using System.Text;

public class Flower : MonoBehaviour
{
    #region Member Variable
    public int _flowerSN;
    /// <summary>
    /// Values run from 1 to 6; the numeric value becomes the last part of the sprite name.
    /// </summary>
    private enum FlowerState : byte
    {
        VeryGood = 1,
        Good,
        Normal,
        Bad,
        Serious,
        Dead
    }
    private ItemContainer _itemContainer;
    private ItemContainer.GardenItem _gardenItemInfo;
    public int _itemID;
    public int _cell;
    public int _growPoint;
    public int _grade;
    public int _actionState;
    /// <summary>
    /// Optional bundle used only when Resources has no atlas with the item's name.
    /// </summary>
    private AssetBundle _assetBundle;
    #endregion

    private UISprite _flowerSprtie;
    private UITweener _flowerRotation;
    private GameObject _effect;
    private GameObject _compostEffect;
    private GameObject _waterEffect;

    #region Property
    public int Index
    {
        set;
        get;
    }

    public string State
    {
        set;
        get;
    }
    public int getSN()
    {
        return _flowerSN;
    }
    /// <summary>
    /// Setters take values from decoded JSON and convert them with Convert.ToInt32.
    /// </summary>
    public void setSN(object value)
    {
        _flowerSN = System.Convert.ToInt32(value);
    }
    /// <summary>
    /// Item 번호 json데이터를 파싱해서 식별함.
    /// </summary>
    /// <value>The item ID.</value>
    public int getItemID()
    {
        return _itemID;
    }
    public void setItemID(object value)
    {
        _itemID = System.Convert.ToInt32(value);
    }
    /// <summary>
    /// 아이템에 대한 자세한 정보는 CSV에서 봐야 알수 있다,
    /// </summary>
    /// <value>The item info.</value>
    public ItemContainer.GardenItem getInfo()
    {
        return _gardenItemInfo;
    }

    public int getCell()
    {
        return _cell;
    }
    public void setCell(object value)
    {
        _cell = System.Convert.ToInt32(value);
    }
    public int getGrowPoint()
    {
        return _growPoint;
    }
    public void setGrowPoint(object value)
    {
        _growPoint = System.Convert.ToInt32(value);
    }
    public int getGrade()
    {
        return _grade;
    }
    public void setGrade(object value)
    {
        _grade = System.Convert.ToInt32(value);
    }
    public int getActionState()
    {
        return _actionState;
    }
    public void setActionState(object value)
    {
        _actionState = System.Convert.ToInt32(value);
    }

    public void setAsset(AssetBundle bundle)
    {
        _assetBundle = bundle;
    }

    #endregion

    #region System Define
    void Awake()
    {
        _itemContainer = ItemContainer.Instance;
        _flowerSprtie = GetComponentInChildren<UISprite>();
        _flowerRotation = GetComponentInChildren<TweenRotation>();
        // The sprite is lowered by 3 units from its prefab position, the same offset the Position
        // setter applies.
        _flowerSprtie.transform.localPosition = doRevisionLocalPosition(_flowerSprtie.transform.localPosition);
    }

    void Start()
    {

    }
    void Update()
    {
    }
    #endregion
#region Logic Define
    public void initFlower()
    {
        // _itemID must be set before this call, since it selects the item info that the sprite
        // name is built from.
        _gardenItemInfo = _itemContainer.getItemidOfInfo(_itemID);
        setSprite();
    }

    private void setSprite()
    {
        string _combinationSpriteName = doCombinationSpriteName();
        string _atlastName = _gardenItemInfo.Atlas.Trim();
        
        // The atlas name comes from the item info with surrounding whitespace removed.
        UIAtlas atlas = Resources.Load(FairyContext.RESOURCES_FLOWER_DIR + _atlastName, typeof(UIAtlas)) as UIAtlas;
        
        if (atlas == null && _assetBundle != null)
        {
            atlas = _assetBundle.Load(_atlastName, typeof(UIAtlas)) as UIAtlas;
        }

        // With no atlas found, the flower shows the "Nonexistent_Flower" sprite from the shared UI
        // atlas instead.
        if (atlas == null)
        {
            atlas = Resources.Load(FairyContext.RESOURCES_UI_DIR + "FairyUIAtlas", typeof(UIAtlas)) as UIAtlas;
            _combinationSpriteName = "Nonexistent_Flower";
        }
        
        _flowerSprtie.atlas = atlas;
        _flowerSprtie.spriteName = _combinationSpriteName;
        // Resizes the sprite to the chosen image's pixel size.
        _flowerSprtie.MakePixelPerfect();
    }

    void OnDestroy()
    {
    }


    private void doSetEffect(FlowerState state)
    {
        // Only VeryGood and Dead get a grow-state effect; the other states get none. Any old one
        // is already destroyed in doGrowPointToState.
        if (state == FlowerState.VeryGood)
        {
            GameObject _flowerEff = Resources.Load(FairyContext.RESOURCES_EFFECT_DIR + "Flower Effect01") as GameObject;
            // The layer is set on the loaded prefab before it is instantiated, so the copy is
            // created on the 2DUI layer.
            _flowerEff.layer = LayerMask.NameToLayer("2DUI");
            _effect = NGUITools.AddChild(this.gameObject, _flowerEff);
            _effect.transform.localPosition = _flowerSprtie.transform.localPosition + new Vector3(0, 20, -7f);
        }
        else if (state == FlowerState.Dead)
        {
            GameObject _flowerEff = Resources.Load(FairyContext.RESOURCES_EFFECT_DIR + "Flower Effect02") as GameObject;
            _flowerEff.layer = LayerMask.NameToLayer("2DUI");
            _effect = NGUITools.AddChild(this.gameObject, _flowerEff);
            _effect.transform.localPosition = _flowerSprtie.transform.localPosition + new Vector3(0, _flowerSprtie.transform.localScale.y, -7f);
        }
    }

    public void OnSetEffect(ActionState.ServerActionState state)
    {
        if (state == ActionState.ServerActionState.WATER)
        {
            GameObject _flowerEff = Resources.Load(FairyContext.RESOURCES_EFFECT_DIR + "Flower Effect05") as GameObject;
            _flowerEff.layer = LayerMask.NameToLayer("2DUI");
            // The earlier effect of the same kind is destroyed first, so repeated waterings leave
            // only one water effect.
            Destroy(_waterEffect);
            _waterEffect = NGUITools.AddChild(this.gameObject, _flowerEff);
            _waterEffect.transform.localPosition = _flowerSprtie.transform.localPosition + new Vector3(0, _flowerSprtie.transform.localScale.y, -7f);
        }
        else if (state == ActionState.ServerActionState.COMPOST)
        {
            GameObject _flowerEff = Resources.Load(FairyContext.RESOURCES_EFFECT_DIR + "Flower Effect04") as GameObject;
            _flowerEff.layer = LayerMask.NameToLayer("2DUI");
            Destroy(_compostEffect);
            _compostEffect = NGUITools.AddChild(this.gameObject, _flowerEff);
            _compostEffect.transform.localPosition = _flowerSprtie.transform.localPosition + new Vector3(0, _flowerSprtie.transform.localScale.y, -7f);
        }
    }

    public void OnDestroyEffect()
    {
        // Removes the watering and compost effects; the grow-state effect stays.
        Destroy(this._compostEffect);
        Destroy(this._waterEffect);
    }

    private FlowerState doGrowPointToState()
    {
        // The grow-state effect is cleared here before doSetEffect creates a new one, so only one
        // exists at a time.
        if (_effect != null)
            Destroy(_effect);

        int _myGrowPoint = _growPoint;
        FlowerState _state = FlowerState.Normal;

        // Example: 95 gives VeryGood (1), 75 Good (2), 50 Normal (3), 25 Bad (4), 5 Serious (5)
        // and 0 Dead (6). A negative value matches no branch and stays Normal.
        if (_myGrowPoint >= 90)
        {
            _state = FlowerState.VeryGood;
        }
        else if (_myGrowPoint >= 70 && _myGrowPoint < 90)
        {
            _state = FlowerState.Good;
        }
        else if (_myGrowPoint >= 40 && _myGrowPoint < 70)
        {
            _state = FlowerState.Normal;
        }
        else if (_myGrowPoint >= 20 && _myGrowPoint < 40)
        {
            _state = FlowerState.Bad;
        }
        else if (_myGrowPoint >= 1 && _myGrowPoint < 20)
        {
            _state = FlowerState.Serious;
        }
        else if (_myGrowPoint == 0)
        {
            _state = FlowerState.Dead;
        }

        doSetEffect(_state);

        // A dead flower stops the rotation tween; every other state keeps it running.
        if (_state == FlowerState.Dead)
        {
            doFlowerWobble(false);
        }
        else
        {
            doFlowerWobble(true);
        }

        return _state;
    }

    /// <summary>
    /// 설정된 데이터에따라 Spirite를 만든다.
    /// </summary>
    /// <returns>The combination sprite name.</returns>
    private string doCombinationSpriteName()
    {
        // Example: FileName "F", Step 1, Type 2, Color 3 and 95 grow points build "F_1_2_3_1".
        // Building the name also refreshes the effect and wobble through doGrowPointToState.
        StringBuilder _spriteName = new StringBuilder();
        _spriteName.Append(_gardenItemInfo.FileName);
        _spriteName.Append("_");
        _spriteName.Append(_gardenItemInfo.Step);
        _spriteName.Append("_");
        _spriteName.Append(_gardenItemInfo.Type);
        _spriteName.Append("_");
        _spriteName.Append(_gardenItemInfo.Color);
        _spriteName.Append("_");
        _spriteName.Append((byte)doGrowPointToState());

        return _spriteName.ToString();
    }

    public Vector3 Position
    {
        set
        {
            // Applies the same 3-unit downward offset as Awake.
            _flowerSprtie.transform.localPosition = doRevisionLocalPosition(value);
        }
    }

    private Vector3 doRevisionLocalPosition(Vector3 v)
    {
        return v - new Vector3(0, 3.0f, 0);
    }


    private void doFlowerWobble(bool play)
    {
        // Turning the tween component off stops the wobble; turning it on resumes it.
        _flowerRotation.enabled = play;
    }
    #endregion
}
