/*
 * Resources path prefixes for garden assets, joined with asset names when loading, for example
 * PREFAB_DIR plus "Bee".
 */
using UnityEngine;

public class FairyContext {
	public FairyContext() {
	}

	public static string PREFAB_DIR		= "FairyGarden/GardenPrefab/";
	public static string RESOURCES_DIR = "FairyGarden/";
	public static string RESOURCES_FLOWER_DIR	= "FairyGarden/Flower/";
	public static string RESOURCES_UI_DIR		= "FairyGarden/UI/";
	public static string RESOURCES_EFFECT_DIR	= "FairyGarden/Effect/";
}
