/*
 * Spawns floating text that rises from a world position and disappears after a set time. Play
 * loads a prefab, parents it under a shared battle object and sets its colour by type. It also
 * sets the text, speed, lifetime and start position, and only then sets the flag that lets Update
 * run. Each frame after that, Update lifts the stored world position, projects it through the main
 * camera and turns the viewport result into a local position centred on the parent.
 */
using UnityEngine;

public class BillboardText : MonoBehaviour 
{
	/// <summary>
	/// Looked up by name on the first Play call, then cached in this static field and shared by
	/// every instance.
	/// </summary>
	private static GameObject m_Parent;

	/// <summary>
	/// Stays false until Play finishes setup, so a prefab instance placed any other way never moves
	/// or expires.
	/// </summary>
	private bool bInitialized;
	
	public float speed = 1.0f;
	public float lifetime = 0.6f;

	public enum TextType 
	{
		HEAL, DAMAGE, GOLD, XP
	}

	private static Color32 HealColor = new Color32 (0, 222, 134, 255);
	private static Color32 ExpColor = new Color32 (116, 241, 252, 255);
	private static Color32 DamageColor = new Color32 (237, 61, 0, 255);
	private static Color32 GoldColor = new Color32 (251, 236, 0, 255);

	private UILabel Label;

	private Vector3 Position;
	
	void Awake()
	{
		Label = GetComponent<UILabel> ();
	}

	public static BillboardText Play(string text, TextType type, Vector3 position, float speed = 1, float lifeTime = 0.6f)
	{
		if (m_Parent == null) 
		{
			m_Parent = GameObject.Find("BattleObject");
		}

		var prefab = Resources.Load ("Prefabs/Battle/DamageText");
		if (prefab)
		{
			var instance = Object.Instantiate(prefab) as GameObject;
			if (instance)
			{
				var scale = instance.transform.localScale;
				// The scale is read before reparenting and written back afterwards, so the prefab
				// keeps its own scale under the new parent.
				instance.transform.parent = m_Parent.transform;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localScale = scale;
				instance.name = "DamageText";
				BillboardText damageText = instance.GetComponent<BillboardText>();
				if (damageText)
				{
					switch (type)
					{
					case TextType.HEAL:
						damageText.Label.color = HealColor;
						break;

					case TextType.DAMAGE:
						damageText.Label.color = DamageColor;
						break;

					case TextType.GOLD:
						damageText.Label.color = GoldColor;
						break;

					case TextType.XP:
						damageText.Label.color = ExpColor;
						break;
					}
					
					damageText.Label.text = text;
					damageText.speed = speed;
					damageText.lifetime = lifeTime;
					damageText.Position = position;
					damageText.bInitialized = true;
					return damageText;
				}
			}
		}
		
		return null;
	}
	
	void Update () 
	{
		if (bInitialized)
		{
			// Lifetime counts down even in frames where there is no main camera, so the text still
			// expires on time.
			lifetime -= Time.deltaTime;

			if (lifetime <= 0)
			{
				Destroy(this.gameObject);
			}
			else
			{
				Camera camera = Camera.main;
				if (camera != null)
				{
					// Position is a world point that rises speed units per second; the transform
					// is never read back.
					this.Position.y += 1 * speed * Time.deltaTime;

					Vector3 pos = camera.WorldToViewportPoint (this.Position);
					
					// Maps the 0..1 viewport range onto a range centred on zero, e.g. x 0.5 gives
					// 0, x 1 gives 320 and y 0 gives -480.
					pos.x = (pos.x * 640) - 320;
					pos.y = (pos.y * 960) - 480;
					pos.z = 0;
					
					this.transform.localPosition = pos;
				}
			}
		}
	}
}
