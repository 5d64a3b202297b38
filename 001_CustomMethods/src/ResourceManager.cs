/*
 * Loads game assets from Unity Resources folders by mapping a category to a base folder path and
 * appending an asset name. LoadAsset is the shared step behind the prefab, camera, texture,
 * material and sound helpers, with GetResourceBasePath supplying the prefix. InitAssets creates
 * one persistent ResourceManager object on its first call and then reports completion through its
 * callback. The ship and monster texture helpers build asset names from a model ID and an element
 * suffix.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first InitAssets call; later calls find it non-null and create no second object.
    /// </summary>
    static ResourceManager instance;

    /// <summary>
    /// The callback runs synchronously with "done" and an empty string, whether or not an instance
    /// was just created.
    /// </summary>
    public static void InitAssets(System.Action<string, string> onComplete)
    {
        if (ResourceManager.instance == null) {
            GameObject resourceManager = new GameObject("ResourceManager");
            ResourceManager.instance = resourceManager.AddComponent<ResourceManager>();
            // Both the GameObject and its component are marked to survive scene loads.
            Object.DontDestroyOnLoad(resourceManager);
            Object.DontDestroyOnLoad(ResourceManager.instance);
        }
        onComplete("done", string.Empty);
    }

    public static GameObject InstantiatePrefab(ResourceType type, string name)
    {
        // Clones the loaded asset; the as-cast yields null when the clone is not a GameObject, and
        // that null is what the caller receives.
        GameObject gameObject = Object.Instantiate(LoadAsset(type, name)) as GameObject;

        if (gameObject == null) return null;

        return gameObject;
    }

    public static Camera InstantiateCamera(string name)
    {
        // Reads the Camera component of a prefab instantiated from the Cameras base path.
        return ResourceManager.InstantiatePrefab(ResourceType.CAMERA, name).camera;
    }

    public static AudioClip LoadSound(string name)
    {
        // Example: name "hit" loads "Sounds/hit"; an asset that is not an AudioClip gives null.
        return LoadAsset(ResourceType.SOUND, name) as AudioClip;
    }

    static Object LoadAsset(ResourceType type, string name)
    {
        // Example: SHIP and "s01" give "Prefabs/Ships/s01"; an empty prefix leaves the name as the
        // whole path.
        string prefix = GetResourceBasePath(type);
        string path = prefix + name;

        return Resources.Load(path);
    }
    

    // for Texture
    public static Texture2D MakeTexture(ResourceType type, string name) 
    {
        // Returns null when the loaded asset is not a Texture2D.
        return LoadAsset(type, name) as Texture2D;
    }
    
    /// <summary>
    /// Both branches copy a material from the Common folder; the colored one also sets _Color to
    /// mid grey at full alpha before the texture is assigned.
    /// </summary>
    public static Material MakeMaterialFromTexture(ResourceType type, string name, bool colored = false)
    {
        Material material;
        if (colored) {
            material = MakeMaterial(ResourceType.COMMON_TEX, "mask_vertex_colored");
            material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        else {
            material = MakeMaterial(ResourceType.COMMON_TEX, "mask_vertex_colored_fast");
        }

        material.mainTexture = MakeTexture(type, name);
        return material;
    }

    public static Material MakeMaterial(ResourceType type, string name)
    {
        // new Material makes a separate copy, so later SetColor or texture changes leave the
        // loaded asset untouched.
        return new Material(LoadAsset(type, name) as Material);
    }

    public static Texture MakeShipTexture(string modelID, string element)
    {
        // Any element string without a case keeps "f", the same tag as "fire"; e.g. "s01" with
        // "water" loads "ShipMats/s01_w".
        string elementTag = "f";
        switch (element) {
            case "earth":
                elementTag = "e";
                break;
            case "fire":
                elementTag = "f";
                break;
            case "lightning":
                elementTag = "l";
                break;
            case "water":
                elementTag = "w";
                break;
        }

        return MakeTexture(ResourceType.SHIP_TEX, modelID + "_" + elementTag);
    }

    public static Texture MakeMonsterTexture(string modelID, string element)
    {
        // Same element mapping as MakeShipTexture, resolved under MonsterMats; e.g. "m02" with
        // "earth" gives "MonsterMats/m02_e".
        string elementTag = "f";
        switch (element) {
            case "earth":
                elementTag = "e";
                break;
            case "fire":
                elementTag = "f";
                break;
            case "lightning":
                elementTag = "l";
                break;
            case "water":
                elementTag = "w";
                break;
        }

        return MakeTexture(ResourceType.MONSTER_TEX, modelID + "_" + elementTag);
    }

    /// <summary>
    /// Each prefix ends in a slash so LoadAsset can append the name directly.
    /// </summary>
    public static string GetResourceBasePath(ResourceType type)
    {
        switch (type) {
            case ResourceType.SHOT:
                return "Old/Prefabs/Shots/";
            case ResourceType.SHIP:
                return "Prefabs/Ships/";
            case ResourceType.BATTLE_ENV:
                return "Old/Prefabs/BattleEnv/";
            case ResourceType.BATTLE_OBJECT:
                return "Old/Prefabs/BattleObjects/";
            case ResourceType.TEXT_EFFECT:
                return "Old/Prefabs/TextEffects/";
            case ResourceType.MONSTER:
                return "Prefabs/Monsters/";
            case ResourceType.GAUGE:
                return "Old/Prefabs/Gauges/";
            case ResourceType.MYDOCK:
                return "Prefabs/Mydock/";
            case ResourceType.GACHA:
                return "Old/Prefabs/Gacha/";
            case ResourceType.MAIN:
                return "Prefabs/Main/";
            case ResourceType.GUI:
                return "Old/Prefabs/GUI/";
            case ResourceType.CANNON:
                return "Old/Prefabs/Cannons/";
            case ResourceType.EFFECT:
                return "Old/Prefabs/Effects/";
            case ResourceType.SKILL:
                return "Old/Prefabs/Skill/";
            case ResourceType.CAMERA:
                return "Old/Prefabs/Cameras/";
            case ResourceType.SUPPORTER:
                return "Old/Prefabs/WorldMap/Supporter/";
            case ResourceType.STAGE:
                return "Old/Prefabs/WorldMap/Stage/";
            case ResourceType.WORLDMAP:
                return "Old/Prefabs/WorldMap/Map/";
            case ResourceType.LOADING:
                return "Old/Prefabs/Loading/";
            case ResourceType.SKILLICON:
                return "Old/Prefabs/SkillIcon/";
            case ResourceType.SHIPICON:
                return "Old/Prefabs/ShipIcon/";
            case ResourceType.MONSTERICON:
                return "Old/Prefabs/MonsterIcon/";
            case ResourceType.PALACE:
                return "Prefabs/Palace/";
            case ResourceType.SOCIALTREE:
                return "Prefabs/SocialTree/";
            case ResourceType.POPUP:
                return "Prefabs/Popup/";
            case ResourceType.FRIEND:
                return "Old/Prefabs/Friend/";
            case ResourceType.COMMON:
                return "Prefabs/Common/";
            case ResourceType.VILLAGETREE:
                return "Old/Prefabs/VillageTree/";
            case ResourceType.TEXT:
                return "Prefabs/Text/";
            case ResourceType.SHIP_TEX:
                return "ShipMats/";
            case ResourceType.MONSTER_TEX:
                return "MonsterMats/";
            case ResourceType.COMMON_TEX:
                return "Common/";
            case ResourceType.ITEMICON:
                return "Old/Sources/Item/";
            case ResourceType.MYDOCK_TEX:
                return "Textures/Mydock/";
            case ResourceType.WORLDMAP_TEX:
                return "Old/Sources/WorldMap/";
            case ResourceType.SOCIALTREE_TEX:
                return "Old/Sources/SocialTree/";
            case ResourceType.SOUND:
                return "Sounds/";
            // Every named member has a case, so only a value outside them, such as a cast integer,
            // reaches this empty prefix.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Members are not in the switch's order; a new member needs its own case there or it resolves
    /// to the empty prefix.
    /// </summary>
    public enum ResourceType
    {
        SHIP,
        BATTLE_ENV,
        BATTLE_OBJECT,
        MONSTER,
        GAUGE,
        GUI,
        MYDOCK,
        GACHA,
        MAIN,
        CANNON,
        EFFECT,
        TEXT_EFFECT,
        SHOT,
        CAMERA,
        SKILL,
        STAGE,
        SUPPORTER,
        WORLDMAP,
        LOADING,
        SKILLICON,
        SHIPICON,
        PALACE,
        SOCIALTREE,
        POPUP,
        FRIEND,
        COMMON,
        MONSTERICON,
        VILLAGETREE,
        SHIP_TEX,
        MONSTER_TEX,
        TEXT,
        COMMON_TEX,
        ITEMICON,
        MYDOCK_TEX,
        WORLDMAP_TEX,
        SOCIALTREE_TEX,
        SOUND
    }

    static Dictionary<string, int> meshSpecifierOrder;

    static Dictionary<string, int> meshMaterialOrder;
}
