/*
 * Delegate signatures for the game's events; CollisionDetector raises TriggerDelegate on trigger
 * enter and exit, and the params forms pass a type tag with any values.
 */
using UnityEngine;

public delegate void ValueChangedDelegate(string key, object value);
public delegate void StatusChangedDelegate(string type, params object[] values);
public delegate void SkillDelegate(SkillEventType type, params object[] values);
public delegate void UserInputHitDelegate(RaycastHit hit);
public delegate void SelectOK();
public delegate void VisualFieldDelegate(GameObject obj);
public delegate void ShootEndEventHandler(Object sender, ShootEventArgs args);
public delegate void TriggerDelegate(Collider other);
