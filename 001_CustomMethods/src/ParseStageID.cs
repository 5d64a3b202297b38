/*
 * Stores a stage ID split into region and stage parts; it does no parsing itself.
 */
using UnityEngine;

/// <summary>ステージIDのパース機能</summary>
public class ParseStageID
{
	public string regionCode;
	public int regionNumber;
	public string stageCode;
	public int stageNumber;
}
