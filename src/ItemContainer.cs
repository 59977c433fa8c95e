/*
 * Holds the garden item table as one scene-persistent instance. Instance finds an existing
 * ItemContainer or creates one on a new GameObject marked DontDestroyOnLoad. init parses the item
 * CSV from PrefsManager into GardenItem objects. Lookups go either by row position or by PC item
 * number. Call init before either lookup, because Items is null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
public class ItemContainer : UnityEngine.MonoBehaviour
{
		/// <summary>
		/// 아이템에 정보가 들어있는 콘테이너 
		/// </summary>
	
		private static ItemContainer mInstance = null;

		public static ItemContainer Instance{
			get{
				// Unity's overloaded bool check also treats a destroyed instance as missing, so a
				// new one is found or created.
				if (!mInstance){
					mInstance = FindObjectOfType(typeof (ItemContainer)) as ItemContainer;
					
					if (!mInstance){
						GameObject obj = new GameObject("ItemContainer");
						DontDestroyOnLoad(obj);
						mInstance = obj.AddComponent<ItemContainer>();
					}
				}
				return mInstance ;
			}
		}

		public ArrayList Items { get ; set ; }

		public void init ()
		{
				ArrayList items = CSVReader.parsingCSV (PrefsManager.Instance.getItemContainer (), ',');
				// Each call replaces the whole list, so a repeated init does not append
				// duplicates.
				Items = new ArrayList ();
				foreach (Dictionary<string,string> dic in items) {
						// Each row needs all eleven named columns; a missing column throws at its
						// dictionary lookup.
						GardenItem item = new GardenItem (dic ["mobileno"], dic ["pcno"], dic ["name"], dic ["filename"], dic ["step"], dic ["type"], dic ["color"], dic ["defaultstep"], dic ["colorcode"],dic["tendency"] ,dic["atlas"]);                        
						Items.Add (item);
				}
		}
    
		public GardenItem getItemInfo (int idx)
		{
				// idx is a row position in CSV order, not an item id; an out-of-range idx throws.
				return Items [idx] as GardenItem;
		}
		public GardenItem getItemidOfInfo (int itemid)
		{
				GardenItem tmp = null;
				// Returns the first item whose PcNumber equals itemid, or null if none does.
				foreach (GardenItem item in Items) {
						if (item.PcNumber == itemid) {
								tmp = item;
								break;
						}
				}
				
				return tmp;
		}     

		void Start ()
		{
		}

		void Update ()
		{
		}
    
		/// <summary>
		/// 아이템정보
		/// </summary>
		public class GardenItem
		{
				public GardenItem (string mobilenum, string pcnum, string name, string filename, string step, string type, string color, string defultstep, string colorcode,string tendency,string atlas)
				{
						// Numeric columns go through Convert.ToInt32, which throws FormatException
						// on non-numeric text; name, filename and atlas are kept as text.
						this._mobileNo = Convert.ToInt32(mobilenum) ;
						this._pcNo = Convert.ToInt32(pcnum) ;
						this._fileName = filename ;
						this._step = Convert.ToInt32 (step);
						this._type = Convert.ToInt32 (type);
						this._color = Convert.ToInt32 (color);
						this._tenDency = Convert.ToInt32 (tendency);
						this._defaultStep = Convert.ToInt32 (defultstep);
						this._colorCode = Convert.ToInt32 (colorcode);
						this._atlas = atlas ;
						this._name = name ;
				}
				private int _mobileNo ;
                private int _pcNo;				
				private string _fileName ;
				private string _name ;
				private int _step ;
				private int _type ;
				private int _color;
				private int _defaultStep;
				private int _colorCode ;			
				private int _tenDency ; 
				private string _atlas ;
                public int MobileNumber { get { return _mobileNo; } }
                public int PcNumber { get { return _pcNo; } }
                public string FileName { get { return _fileName; } }
				public string Name{ get { return _name;}}
				public int Step { get { return _step; } }
				public int Type { get { return _type; } }
				public int Color { get { return _color; } }
				public int DefultStep { get { return _defaultStep; } }
				public int ColorCode { get { return _colorCode; } }
				public int TenDeny{get{ return _tenDency;}}
				public string Atlas{ get { return _atlas;}}

		}
}
