/*
 * Loads a world-map prefab from Resources, instantiates it under a parent at the given local
 * position with z forced to -5 and unit scale, and returns it. CreateStonePanel also names the
 * instance and fills the Stone sprite, Crystal sprite and Name label from its arguments. Both
 * methods return null when parent is null or when loading or instantiating fails.
 */
using UnityEngine;

public class StonePanel
{
	public static GameObject CreateStonePanel(GameObject parent, int crystalnum, string type, string name, string title, Vector3 pos)
	{
	    // 생성할 스테이지.
		if(parent == null) return null;

        Object pfStonePanel = Resources.Load("Prefabs/Worldmap/StonePanel");
		
		if(pfStonePanel)
        {
			GameObject StonePanel = GameObject.Instantiate(pfStonePanel) as GameObject;
			if(StonePanel)
			{
				StonePanel.name = name;
				StonePanel.transform.parent = parent.transform;
				// pos is a struct copy, so forcing z does not change the caller's vector.
				pos.z = -5.0f;
		        StonePanel.transform.localPosition = pos;
                StonePanel.transform.localScale = Vector3.one;
				
				// stone status
				UISprite stoneSprite = StonePanel.transform.Find("Stone").GetComponent<UISprite>();
				if( stoneSprite )
				{
                    // Sprite names are one-based: crystalnum 2 gives frame_stage_003, and
                    // crystalnum 9 gives frame_stage_0010 because the prefix is fixed.
                    int stoneIndex = crystalnum + 1 ;
                    stoneSprite.spriteName = "frame_stage_00" + stoneIndex.ToString(); 
			        stoneSprite.MakePixelPerfect();
                    
				}
				// crystal type
				UISprite crystalSprite = StonePanel.transform.Find("Crystal").GetComponent<UISprite>();
				if( crystalSprite ){
		            crystalSprite.spriteName = "symbol_jewel_" + type;
		            crystalSprite.MakePixelPerfect();
				}
                
                UILabel lbTitle = StonePanel.transform.Find("Name").GetComponent<UILabel>();
                if (lbTitle)
                {
                    lbTitle.text = title;
                }

                return StonePanel ; 
			}
		}

        return null;
	}
	
	public static GameObject CreateRootStone(GameObject parent, Vector3 pos)
	{
	    // 생성할 스테이지.
		if(parent == null) return null;

        Object pfStonePanel = Resources.Load("Prefabs/Worldmap/RootStone");
		
		if(pfStonePanel)
        {
			GameObject root = GameObject.Instantiate(pfStonePanel) as GameObject;
			if(root)
			{
				root.name = "RootStone";
				root.transform.parent = parent.transform;
				pos.z = -5.0f;
		        root.transform.localPosition = pos;
		        root.transform.localScale = Vector3.one;
				
				return root;
			}
		}

        return null;
	}
}
