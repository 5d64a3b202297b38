/*
 * Declares delegate signatures for asset loading, collisions, item selection, monster destruction,
 * death, drag-and-drop, input, keyboard commit and value-change callbacks, plus three enums: copy
 * flags, drag-and-drop events and collider shapes.
 */
using System;
using UnityEngine;
using FrameWork;
using NetworkExtentions;
    
public delegate UnityEngine.Object AssetLoaderDelegate( string path, System.Type type );
public delegate void CollisionDelegate( Collision other );
public delegate void CommonItemNotSelected();
public delegate void CommonItemSelected( ItemProperty itemProperty, int index, int place );
public delegate void DestroyMonsterDelegate( MonsterT9 mon );
/// <summary>
/// Each member is one bit, so values combine with bitwise OR; All sets all sixteen low bits, which
/// covers every flag listed.
/// </summary>
public enum ControlCopyFlags
{
	Appearance = 1 << 0,
	Sound = 1 << 1,
	Text = 1 << 2,
	Data = 1 << 3,
	State = 1 << 4,
	Transitions = 1 << 5,
	Invocation = 1 << 6,
	Settings = 1 << 7,
	DragDrop = 1 << 8,
	All = 0xffff,
}
public delegate void DieEventHandler( UnityEngine.Object sender, DieEventArgs args );
public delegate void EZDragDropDelegate( EZDragDropParams parms );
public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Cancelled,
	CancelDone,
	Dropped,
}
public delegate void EZInputDelegate( ref POINTER_INFO ptr );
public delegate void EZKeyboardCommitDelegate( IKeyFocusable control );
public delegate void EZValueChangedDelegate( IUIObject obj );
public enum ColliderType
{
	Capsule,
	Sphere,
	Cube,
	Mesh
}
