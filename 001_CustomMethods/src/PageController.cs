/*
 * Builds a row of page-indicator dots. CreatePageControl instantiates the prefab, adds this
 * component and calls init, which places one dot per page and highlights the current one through
 * setCurrentPage.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageController : MonoBehaviour {
	
	int 						currentPage;
	int 						totalPage;
	GameObject 					obj;
	List<GameObject>			pages = new List<GameObject>();

	public static GameObject CreatePageControl(int currentPage, int totalPage)
	{
		GameObject pageControlObj;
		
		pageControlObj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "PageControl");
		pageControlObj.AddComponent<PageController>();
		pageControlObj.GetComponent<PageController>().init(currentPage, totalPage);
						
		return pageControlObj;
	}
	
	// Use this for initialization
	void init (int currentPage, int totalPage) {
		
		this.currentPage = currentPage;
		this.totalPage = totalPage;
		
		Vector3 insPos = Vector3.zero;
		float imageSize = 29;
		float interval = 12.0f - 10;
		
		//페이지 개수가 1이면 리턴
		if(totalPage == 1)
			return;
		
		// With 3 pages each step is 2 + 29 = 31, so the start x is 93 / 2 - 93 = -46.5 and the
		// dots sit at -46.5, -15.5 and 15.5.
		insPos.x = (interval+imageSize)*(totalPage) / 2 - (interval+imageSize)*(totalPage) ;
		
		for(int i=0; i<totalPage; i++)
		{
			GameObject tempObj;
			tempObj = ResourceManager.InstantiatePrefab(
					ResourceManager.ResourceType.COMMON,
					"PageDeactive");
			tempObj.transform.parent = gameObject.transform;
			tempObj.transform.localPosition = insPos;
	
			pages.Add(tempObj);
			insPos.x = insPos.x + imageSize + interval;
		}
		setCurrentPage(currentPage);
	}
	
	public void setCurrentPage(int currentPage)
	{
		// With fewer than two pages no dots exist, so this returns early. currentPage is
		// zero-based, and any index outside 0 to totalPage - 1 leaves every dot unhighlighted.
		if(totalPage < 2) return;
		
		for(int i = 0; i < totalPage; i++)
		{
			if(i == currentPage)
			{
				pages[i].GetComponent<UISprite>().spriteName = "symbol_mydockpage001";
			}
			else{
				pages[i].GetComponent<UISprite>().spriteName = "symbol_mydockpage002";
			}
		}
		
		this.currentPage = currentPage;
	}
	
	public int GetTotalPage()
	{
		return totalPage;
	}
	

}
