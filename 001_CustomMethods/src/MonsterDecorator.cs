/*
 * Gives a spawned monster its element texture by finding its skinned mesh and replacing that
 * mesh's main texture with one built from the model and element. Init must run first, storing the
 * property, choosing the render object and then setting the texture, in that order.
 */
using UnityEngine;

public class MonsterDecorator : MonoBehaviour {

	private GameObject renderObject;

	private MonsterProperty prop;
		
	public void Init(MonsterProperty prop) {
		this.prop = prop;
		FindRenderObject();
		SetElementTexture();
	}

	/// <summary>
	/// With one renderer it is used as is; with several, the first whose mesh name equals the model
	/// ID or starts with three underscores wins, and if none match renderObject stays null.
	/// </summary>
	private void FindRenderObject() {
		SkinnedMeshRenderer[] renders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renders.Length <= 0) {
			throw new MissingReferenceException("No Renderer On Monster.");
		} else if (renders.Length == 1) {
			this.renderObject = renders[0].gameObject;
		} else {
			foreach (SkinnedMeshRenderer render in renders) {
				Debug.Log(render.sharedMesh.name + " : " + prop.ModelID);
				if (render.sharedMesh.name == prop.ModelID ||
					render.sharedMesh.name.StartsWith("___")
					) {
					this.renderObject = render.gameObject;
					break;
				}
			}

		}
	}

	private void SetElementTexture() {
		renderObject.renderer.material.mainTexture = ResourceManager.MakeMonsterTexture(prop.ModelID, prop.Element);
	}

	public GameObject GetRenderObject() {
		return this.renderObject;
	}
}
