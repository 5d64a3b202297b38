// Stand-in for EZGUI / SpriteManager 2: sprites and text as stored state, input delegates fed by UICamera.Click and
// UICamera.Drag.
// EZGUI's delegate types are declared by the game (EZNew.cs), in the game's assembly, which this one cannot see; the
// input delegates are therefore taken as EZPointerDelegate, of the same shape as the game's EZInputDelegate.
using System.Collections.Generic;
using UnityEngine;

public delegate void EZPointerDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	string name { get; set; }
}

public interface IKeyFocusable
{
}

public class EZDragDropParams
{
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		DRAG,
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
	public Vector3 inputDelta;
}

public class SpriteRoot : MonoBehaviour
{
	public bool hidden;
	public Color color = Color.white;

	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}
}

public class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);

	AnimCompleteDelegate animCompleteDelegate;
	bool playing;

	// Frames are art that is not here, so an animation completes on the next frame.
	public virtual void PlayAnim(int index)
	{
		playing = true;
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		animCompleteDelegate = del;
	}

	void Update()
	{
		if (!playing)
			return;
		playing = false;
		if (animCompleteDelegate != null)
			animCompleteDelegate(this);
	}
}

public class Sprite : SpriteBase
{
	public float width;
	public float height;

	public void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions, Material material)
	{
		width = w;
		height = h;
	}
}

public class PackedSprite : SpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}

public class AutoSpriteControlBase : SpriteBase, IUIObject
{
	EZPointerDelegate inputDelegate;

	public virtual void AddInputDelegate(EZPointerDelegate del)
	{
		inputDelegate += del;
	}

	public virtual void RemoveInputDelegate(EZPointerDelegate del)
	{
		inputDelegate -= del;
	}

	// A tap: the press, then the tap, each given to the input delegates.
	internal virtual void Tap()
	{
		Send(POINTER_INFO.INPUT_EVENT.PRESS);
		Send(POINTER_INFO.INPUT_EVENT.TAP);
	}

	void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = this };
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}

// EZGUI's UIButton, renamed in this project.
public class EZGUIButton : AutoSpriteControlBase
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	internal override void Tap()
	{
		base.Tap();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}
}

public class UIPanelBase : MonoBehaviour, IUIObject
{
	EZPointerDelegate inputDelegate;

	public virtual void AddInputDelegate(EZPointerDelegate del)
	{
		inputDelegate += del;
	}

	internal void Tap()
	{
		Send(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		Send(POINTER_INFO.INPUT_EVENT.TAP, Vector3.zero);
	}

	// A drag: the press, then the pointer's move by delta.
	internal void Drag(Vector3 delta)
	{
		Send(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		Send(POINTER_INFO.INPUT_EVENT.DRAG, delta);
	}

	void Send(POINTER_INFO.INPUT_EVENT evt, Vector3 delta)
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = this, inputDelta = delta };
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}

public class UIInteractivePanel : UIPanelBase
{
}

public class UIScrollList : MonoBehaviour
{
	readonly List<GameObject> items = new List<GameObject>();

	public int Count
	{
		get { return items.Count; }
	}

	public void AddItem(GameObject itemGO)
	{
		itemGO.transform.parent = transform;
		items.Add(itemGO);
	}

	public void RemoveItem(int index, bool destroy)
	{
		GameObject item = items[index];
		items.RemoveAt(index);
		if (destroy)
			Destroy(item);
	}
}
