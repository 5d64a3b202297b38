// Stand-in for NGUI 2.x: widgets as stored state, the event listener, UICamera's tap and drag, NGUITools and UIGrid layout.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		Uncolored,
	}

	public int size;

	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text);
	}

	// Text is measured as in a monospaced font: one unit per character, one unit per line.
	internal static Vector2 Measure(string text)
	{
		if (string.IsNullOrEmpty(text))
			return Vector2.zero;
		string[] lines = text.Split('\n');
		return new Vector2(lines.Max(l => l.Length), lines.Length);
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public Material material;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public virtual Vector2 relativeSize
	{
		get { return new Vector2(1f, 1f); }
	}

	// Deliberately inert: pixel sizes come from atlas art, which is not here.
	public virtual void MakePixelPerfect()
	{
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public int lineWidth;

	public override Vector2 relativeSize
	{
		get { return UIFont.Measure(text); }
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipSoftness;
}

public class UISlider : MonoBehaviour
{
	float value = 1f;

	public float sliderValue
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : MonoBehaviour
{
	public float scrollValue;
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	// Deliberately inert: dragging moves clipped content that is never drawn here.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class UIButton : MonoBehaviour
{
	bool buttonEnabled = true;

	// A disabled button takes no taps: its collider is switched off, as in NGUI.
	public bool isEnabled
	{
		get { return buttonEnabled; }
		set
		{
			buttonEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null)
				c.enabled = value;
		}
	}
}

public static class UICursor
{
	// Deliberately inert: the drag cursor is only drawn.
	public static void Set(UIAtlas atlas, string sprite)
	{
	}

	public static void Clear()
	{
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null)
			onDrag(gameObject, delta);
	}

	void OnDrop(GameObject go)
	{
		if (onDrop != null)
			onDrop(gameObject, go);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	// The project's own addition: while set, only objects inside this panel take taps (a modal popup).
	public static UIPanel ActivePanel;
	public static MouseOrTouch currentTouch;

	public static Camera mainCamera
	{
		get
		{
			UICamera first = PlayerLoop.Active<UICamera>().FirstOrDefault();
			return first != null ? first.GetComponent<Camera>() : null;
		}
	}

	// A tap on go, as NGUI's UICamera delivers it; for an EZGUI control, as EZGUI delivers it.
	// Returns whether the tap reached the object.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
		if (control != null)
		{
			control.Tap();
			return true;
		}
		UIPanelBase panel = go.GetComponent<UIPanelBase>();
		if (panel != null)
		{
			panel.Tap();
			return true;
		}
		if (!Reaches(go))
			return false;
		currentTouch = new MouseOrTouch();
		try
		{
			go.SendMessage("OnPress", true);
			if (go)
				go.SendMessage("OnPress", false);
			if (go)
				go.SendMessage("OnClick");
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	// A finger drawn from go by delta (screen pixels): for an EZGUI panel, its drag as EZGUI delivers it; else as
	// NGUI's UICamera delivers it: the press on go, the drag by delta, the release there, and the drop on what the
	// touch is then over. Returns whether the drag reached go.
	public static bool Drag(GameObject go, Vector3 delta)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		UIPanelBase panel = go.GetComponent<UIPanelBase>();
		if (panel != null)
		{
			panel.Drag(delta);
			return true;
		}
		Camera camera = mainCamera;
		if (camera == null || !Reaches(go))
			return false;
		Vector3 start = camera.WorldToScreenPoint(go.transform.position);
		Input.mousePosition = start;
		currentTouch = new MouseOrTouch();
		try
		{
			go.SendMessage("OnPress", true);
			Input.mousePosition = start + delta;
			go.SendMessage("OnDrag", (Vector2)delta);
			go.SendMessage("OnPress", false);
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject != go)
				hit.collider.gameObject.SendMessage("OnDrop", go);
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	// A drag of go onto target's screen point, as NGUI's UICamera delivers it. Returns whether the press reached go.
	public static bool Drag(GameObject go, GameObject target)
	{
		Camera camera = mainCamera;
		return go != null && camera != null
			&& Drag(go, camera.WorldToScreenPoint(target.transform.position) - camera.WorldToScreenPoint(go.transform.position));
	}

	// Whether a touch reaches go: a camera takes touches, it has a size on screen (no zero scale on it or above it),
	// its point lies on the screen through the camera that renders it, no modal panel keeps it out, it is enabled and
	// its collider has a size (the game locks a button by shrinking its collider to nothing).
	static bool Reaches(GameObject go)
	{
		List<UICamera> cameras = PlayerLoop.Active<UICamera>().ToList();
		if (cameras.Count > 0 && !cameras.Any(c => c.enabled))
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f || t.localScale.y == 0f)
				return false;
		Camera camera = CameraOf(go);
		Vector3 point = camera != null ? camera.WorldToScreenPoint(go.transform.position) : Vector3.zero;
		if (point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
			return false;
		if (ActivePanel != null && !IsInside(go.transform, ActivePanel.transform))
			return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return false;
		Collider collider = go.GetComponent<Collider>();
		return collider == null || collider.enabled && collider.Size.x != 0f && collider.Size.y != 0f;
	}

	// The camera that shows go: the first camera above it in the hierarchy, else the main camera, else the UI
	// camera (null when none).
	public static Camera CameraOf(GameObject go)
	{
		Camera camera = null;
		for (Transform t = go.transform; camera == null && t != null; t = t.parent)
			camera = t.GetComponent<Camera>();
		return camera != null ? camera : Camera.main != null ? Camera.main : mainCamera;
	}

	static bool IsInside(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
			if (t == root)
				return true;
		return false;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)UnityEngine.Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
		foreach (Transform child in go.transform)
			SetActive(child.gameObject, state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null)
				return found;
		}
		return null;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Lays the children out in cells, row by row (or column by column), maxPerLine to a line when set.
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			if (!hideInactive || child.gameObject.activeSelf)
				children.Add(child);
		if (sorted)
			children = children.OrderBy(c => c.name, StringComparer.Ordinal).ToList();
		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
