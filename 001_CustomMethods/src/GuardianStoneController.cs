/*
 * Builds and updates a region's guardian stone display from sprite pieces. Init compares the
 * player's collected piece count for the region with the region's total. When they are equal it
 * shows one perfect stone; otherwise it makes one piece per slot, complete below the count, active
 * at it and inactive above it, placed from the region's position table. The update and change
 * methods reskin existing pieces as the count moves, the getters return pieces indexed by that
 * count, Update bobs each piece, and CreateObject instantiates the prefab and runs Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardianStoneController : MonoBehaviour {
	private List<GameObject> pieces;
	/// <summary>
	/// Per-piece phase offsets for the bobbing. Update indexes this array by piece, so pieces must
	/// not exceed its eight entries.
	/// </summary>
	private float[] rand = new float[] {0.4f,0.1f,0.4f,0.2f,0.6f,0.7f,0.2f,0.3f};
	private int currentPieces;
	private float offsetTime;
	private string regionid;
	
	private void Awake() {
		pieces = new List<GameObject>();
	}
	
	public void Init(string regionid) {
		this.regionid = regionid;
		// pieces is created in Awake, so clearing is valid on the first call too.
		ClearedPieces();
		
		offsetTime = GameData.GetGuardianStoneAnimationStartTime(regionid);
		
		pieces = new List<GameObject>();
		
		string pieceObj = string.Empty;
		string spriteName = string.Empty;
		int userCurrentpieceCount = Player.GetPlayer().GetRegionGuardianStone(regionid);
		Debug.Log ("GetRegionGuardianStone : " +userCurrentpieceCount);
		int regionPieceCount = GameData.GetRegionMapData(regionid).GetGuardianPieceCount();
		
		if(userCurrentpieceCount == regionPieceCount ) {
			Debug.Log ("Create PerfectStone");
			UpdateCompleteStone();
		}
		else {
			// With 8 pieces and a count of 3, pieces 0 to 2 are complete, piece 3 is active and
			// pieces 4 to 7 are inactive.
			for(int i = 0; i< regionPieceCount;i++) {
				pieceObj = "piece_" + i;
				if(i == userCurrentpieceCount) {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.ACTIVE);
				} else if(i > userCurrentpieceCount) {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.INACTIVE);
				} else {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.COMPLETE);
				}
				
				GameObject piece = CreateSpriteObject(pieceObj,spriteName);
				
				piece.transform.parent = gameObject.transform;
				piece.transform.localPosition = GameData.GetGuardianStonePiecePosition(regionid)[i];
				pieces.Add (piece);
			}
		}
	}
	
	private void Update() {
		for(int i = 0; i < pieces.Count;i++)
		{
			if(pieces[i].active) {
				Vector3 curr = pieces[i].transform.localPosition;
				// The sine term is added to the current y each frame, so a piece moves by at most
				// 0.2 units per frame.
				curr.y += Mathf.Sin( Time.time + rand[i] + offsetTime) * 0.2f;
				pieces[i].transform.localPosition	= curr;
			}
		}
	}
	
	private void ClearedPieces()  {
		foreach(GameObject piece in pieces) {
			Destroy (piece);
		}
		pieces.Clear();
	}
	
	/// <summary>
	/// Reskins the pieces Init created without recreating them, so pieces needs one entry per
	/// region piece unless the stone is complete.
	/// </summary>
	public void UpdateGuardianStonePieces() {
		string spriteName = string.Empty;
		int userCurrentpieceCount = Player.GetPlayer().GetRegionGuardianStone(regionid);
		int regionPieceCount = GameData.GetRegionMapData(regionid).GetGuardianPieceCount();
		
		if(userCurrentpieceCount == regionPieceCount) {
			Debug.Log ("Create PerfectStone");
			UpdateCompleteStone();
		}
		else {
			for(int i= 0;i< regionPieceCount;i++) {
				if(i == userCurrentpieceCount) {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.ACTIVE);
				}else if(i > userCurrentpieceCount) {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.INACTIVE);
				} else {
					spriteName = GameData.GetGuardianPieceId (regionid, GuardianPieceType.COMPLETE);
				}
				pieces[i].GetComponent<UISprite>().spriteName=spriteName;
			}
		}
	}
	
	public void UpdateCompleteStone() {
		Debug.Log ("UpdateCompleteStone");
		ClearedPieces();
		
		string pieceObj = string.Empty;
		
		GameObject piece = CreateSpriteObject("perfect_stone" ,GameData.GetGuardianPieceId (regionid, GuardianPieceType.PERPECT));
		piece.transform.parent = gameObject.transform;
		piece.transform.localScale = new Vector3(115,168,1);
		// Uses entry 7 of the region's position table, which must therefore hold at least eight
		// positions.
		piece.transform.localPosition = GameData.GetGuardianStonePiecePosition(regionid)[7];
		pieces.Add (piece);
	}
	
	/// <summary>
	/// Meaningful after UpdateCompleteStone, when the perfect stone is the only entry.
	/// </summary>
	public GameObject GetCompletePiece() {
		return pieces[0];
	}
	
	public GameObject GetCurrentPiece() {
		
		currentPieces = Player.GetPlayer().GetRegionGuardianStone(regionid);
		Debug.Log ("GetCurrnetPiece : " 	+currentPieces	);
		return pieces[currentPieces];
	}
	
	/// <summary>
	/// Falls back to the current piece when the count already points at the last one.
	/// </summary>
	public GameObject GetNextPiece() {
		currentPieces = Player.GetPlayer().GetRegionGuardianStone(regionid);
		
		if((currentPieces + 1) < pieces.Count) {
			return pieces[currentPieces + 1];
		}
		return pieces[currentPieces];
	}
	
	public void ChangeComplete() {
		currentPieces = Player.GetPlayer().GetRegionGuardianStone(regionid);
		Debug.Log ("ChangeComplete" );
		pieces[currentPieces].GetComponent<UISprite>().spriteName = GameData.GetGuardianPieceId(regionid, GuardianPieceType.COMPLETE);
	}
	
	/// <summary>
	/// Activates the piece after the current count, if such a piece exists.
	/// </summary>
	public void ChangeActivate() {
		currentPieces = Player.GetPlayer().GetRegionGuardianStone(regionid);
		Debug.Log ("UpdateGuardianStonePiece : " + (currentPieces + 1));
		if(pieces.Count > currentPieces + 1) {
			pieces[currentPieces + 1].GetComponent<UISprite>().spriteName=GameData.GetGuardianPieceId(regionid,GuardianPieceType.ACTIVE);
		}
	}
	
	
	private GameObject CreateSpriteObject(string pieceName, string resourcename) {
		GameObject piece = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.PALACE, "GuardianStonePiece");
		piece.name = pieceName;
		UISprite sprite = piece.GetComponent<UISprite>();
		sprite.spriteName = resourcename;
		return piece;
	}
	
	public static GameObject CreateObject(string regionid) {
		GameObject obj  = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.PALACE, "GuardianStone");
		GuardianStoneController controller = obj.GetComponent<GuardianStoneController>();
		controller.Init(regionid);
		return obj;
	}
}
