/*
 * Attaches to an instantiated ship model. It finds the renderer whose mesh or object name equals
 * the model id and gives that renderer a texture built for the ship's element.
 */
using UnityEngine;

public class ShipDecorator : MonoBehaviour {

	GameObject renderObject;
	public ShipProperty prop;	
	
	public void Init(ShipProperty prop)
	{
		this.prop = prop;
		// The lookup must run before the texture is set, because SetElementTexture reads
		// renderObject.
		FindRenderObject();
		SetElementTexture();
	}

	void FindRenderObject()
	{
		// Skinned meshes are matched by shared mesh name first; any renderer's object name is the
		// fallback.
		foreach(SkinnedMeshRenderer renderer in gameObject.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>()) {
			if(renderer.sharedMesh.name == prop.ModelID) {
				renderObject = renderer.gameObject;
				break;
			}
		}

		if(renderObject == null) {
			foreach(Renderer renderer in gameObject.GetComponentsInChildren<Renderer>()) {
				if(renderer.name == prop.ModelID) {
					renderObject = renderer.gameObject;
					break;
				}
			}
		}
	}

	void SetElementTexture()
	{
		// If no renderer matched, renderObject is null and this line throws.
		renderObject.renderer.material.mainTexture = ResourceManager.MakeShipTexture(prop.ModelID, prop.Element);
	}
	
	public GameObject GetRenderObject()
	{
		return renderObject;
	}
}
