using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

[NetSerializable]
public class StageData
{
	public string id;
	private string name;
	public string description;
	public int unlockCrystalNumber;
	public string regionMapID;
	public int energy;

	public int range;
	public string meta;

	[NetIgnore]
	public string thumbnail;
	[NetIgnore]
	private bool initialized = false;

	[NetIgnore]
	private List<List<string>> monsterIds;
	[NetIgnore]
	private List<float> monsterRanges;
	[NetIgnore]
	private List<Vector3> monsterPositions;
	[NetIgnore]
	private List<List<int>> monsterMin;
	[NetIgnore]
	private List<List<int>> monsterMax;

	[NetIgnore]
	private List<string> islandIds;
	[NetIgnore]
	private List<Vector3> islandPositions;
	[NetIgnore]
	private List<Vector3> islandScales;
	[NetIgnore]
	private List<Quaternion> islandRotations;

	[NetIgnore]
	private List<List<string>> treasureIds;
	[NetIgnore]
	private List<Vector3> treasurePositions;

	[NetIgnore]
	private Vector3 shipInitPosition;
	[NetIgnore]
	private string jewelType;

	/// <summary>
	/// Must run before any Create* method or GetShipInitPosition, since those read lists that only
	/// Parse fills. Later calls do nothing.
	/// </summary>
	public void Init()
	{
		if (!this.initialized)
		{
			Parse();
			this.initialized = true;
		}
	}
	public Vector3 GetShipInitPosition()
	{
		return this.shipInitPosition;
	}

	public float GetStageTimeout()
	{
		// One plus forty per energy point, so energy 3 gives 121.
		return 1 + this.energy * 40;
	}
	/// <summary>
	/// level picks one of the four per-spot columns parsed from meta, so it must be 0 to 3. Each
	/// spot gets one id chosen at random from its ';' or ',' separated list.
	/// </summary>
	public StageTreasure[] CreateTreasures(int level)
	{
		StageTreasure[] result = new StageTreasure[this.treasureIds.Count];
		for (int i = 0; i < result.Length; i++)
		{
			string[] array = this.treasureIds[i][level].Split(new char[]
			{
				';',
				','
			});
			if (array.Length > 0)
			{
				result[i] = StageTreasure.Create(array[UnityEngine.Random.Range(0, array.Length)], this.treasurePositions[i]);
			}
		}
		return result;
	}

	public StageIsland[] CreateIslands()
	{
		StageIsland[] result = new StageIsland[this.islandIds.Count];
		for (int i = 0; i < islandIds.Count; i++)
		{
			result[i] = StageIsland.Create(this.islandIds[i], this.islandPositions[i], this.islandRotations[i], this.islandScales[i]);
		}
		return result;
	}
	/// <summary>
	/// Each zone spawns between its min and max count for this level, both inclusive, with each
	/// monster's id drawn at random from the zone's list.
	/// </summary>
	public MonsterT9[] CreateMonsters(int level)
	{
		List<MonsterT9> list = new List<MonsterT9>();
		for (int i = 0; i < this.monsterIds.Count; i++)
		{
			string[] array = this.monsterIds[i][level].Split(new char[]
			{
				','
			});
			// Random.Range on ints excludes the upper bound, hence the +1 to make max reachable.
			int num = UnityEngine.Random.Range(this.monsterMin[i][level], this.monsterMax[i][level] + 1);
			if (array.Length > 0)
			{
				int num2 = 0;
				while (num2 < num)
				{
					MonsterProperty prop = MonsterData.Get(array[UnityEngine.Random.Range(0, array.Length)]).CreateProprty();
					MonsterT9 monsterT = MonsterT9.Create(prop);
					list.Add(monsterT);
					float y = (float)UnityEngine.Random.Range(0, 360);
					// Monsters spawn between 15% and 50% of the zone range from its centre, so a
					// range of 20 places them 3 to 10 units out.
					float num3 = UnityEngine.Random.Range(this.monsterRanges[i] * 0.15f, this.monsterRanges[i] * 0.5f);
					monsterT.transform.position = Util.Circle(this.monsterPositions[i], y, num3);
					// Every monster starts facing the ship's starting point.
					monsterT.transform.LookAt(this.GetShipInitPosition());
					num2++;
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Four walls form a square centred on the origin with side range, placed at half range on each
	/// axis; a range of 100 gives walls at ±50 that are 100 long.
	/// </summary>
	public StageWall[] CreateWalls()
	{
		// The integer cast drops odd halves, so a range of 101 also gives 50.
		int num = (int)((float)this.range * 0.5f);
		StageWall[] array = new StageWall[4];
		array[0] = StageWall.Create("RangeWall2", Vector3.left * (float)num, Quaternion.Euler(0f, 90f, 0f), new Vector3((float)(num * 2), 5f, 1f));
		array[1] = StageWall.Create("RangeWall2", Vector3.right * (float)num, Quaternion.Euler(0f, 270f, 0f), new Vector3((float)(num * 2), 5f, 1f));
		array[2] = StageWall.Create("RangeWall2", Vector3.forward * (float)num, Quaternion.Euler(0f, 180f, 0f), new Vector3((float)(num * 2), 5f, 1f));
		array[3] = StageWall.Create("RangeWall2", Vector3.back * (float)num, Quaternion.Euler(0f, 0f, 0f), new Vector3((float)(num * 2), 5f, 1f));
		return array;
	}

	/// <summary>
	/// meta is split on '$' and tab into one flat token list that is read in order: ship position,
	/// island count then islands, zone count then zones, spot count then spots. A count that does
	/// not match its entries shifts every later read.
	/// </summary>
	private void Parse()
	{
		this.monsterIds = new List<List<string>>();
		this.monsterMin = new List<List<int>>();
		this.monsterMax = new List<List<int>>();
		this.monsterPositions = new List<Vector3>();
		this.monsterRanges = new List<float>();

		this.islandIds = new List<string>();
		this.islandPositions = new List<Vector3>();
		this.islandScales = new List<Vector3>();
		this.islandRotations = new List<Quaternion>();

		this.treasureIds = new List<List<string>>();
		this.treasurePositions = new List<Vector3>();

		int num = 0;
		// Vectors within a token are '@' separated and fields within an entry are '^' separated.
		string[] array = this.meta.Split(new char[]{ '$', '\t' });
		string[] array2 = array[num++].Split(new char[] { '@' });
		this.shipInitPosition = new Vector3(float.Parse(array2[0], CultureInfo.InvariantCulture), float.Parse(array2[1], CultureInfo.InvariantCulture), float.Parse(array2[2], CultureInfo.InvariantCulture));

		int num2 = int.Parse(array[num++]);
		for (int i = 0; i < num2; i++)
		{
			string text = array[num++];
			string[] array3 = text.Split(new char[] { '^' });
			string[] array4;

			this.islandIds.Add(array3[0]);

			array2 = array3[1].Split(new char[] { '@' });
			Vector3 item = Vector3.zero;
			item.x = float.Parse(array2[0], CultureInfo.InvariantCulture); item.y = float.Parse(array2[1], CultureInfo.InvariantCulture); item.z = float.Parse(array2[2], CultureInfo.InvariantCulture);
			this.islandPositions.Add(item);

			array4 = array3[2].Split(new char[] { '@' });
			Quaternion item2 = default(Quaternion);
			item2.x = float.Parse(array4[0], CultureInfo.InvariantCulture);
			item2.y = float.Parse(array4[1], CultureInfo.InvariantCulture);
			item2.z = float.Parse(array4[2], CultureInfo.InvariantCulture);
			// The quaternion is taken as given, with no normalisation.
			item2.w = float.Parse(array4[3], CultureInfo.InvariantCulture);
			this.islandRotations.Add(item2);

			array2 = array3[3].Split(new char[] { '@' });
			Vector3 item3 = Vector3.zero;
			item3.x = float.Parse(array2[0], CultureInfo.InvariantCulture); item3.y = float.Parse(array2[1], CultureInfo.InvariantCulture); item3.z = float.Parse(array2[2], CultureInfo.InvariantCulture);

			this.islandScales.Add(item3);
		}

		int num3 = int.Parse(array[num++]);
		for (int j = 0; j < num3; j++)
		{
			string text2 = array[num++];
			string[] array5 = text2.Split(new char[] { '^' });

			// Field 0 of a zone entry is not read.
			this.monsterRanges.Add(float.Parse(array5[1], CultureInfo.InvariantCulture));

			string[] array6 = array5[2].Split(new char[] { '@' });
			Vector3 zero = Vector3.zero;
			zero.x = float.Parse(array6[0], CultureInfo.InvariantCulture);
			zero.y = float.Parse(array6[1], CultureInfo.InvariantCulture);
			zero.z = float.Parse(array6[2], CultureInfo.InvariantCulture);
			this.monsterPositions.Add(zero);

			List<string> list = new List<string>();
			List<int> list2 = new List<int>();
			List<int> list3 = new List<int>();
			// Fields 3 to 6 hold one "ids@min@max" group per level, which fixes four levels.
			for (int k = 0; k < 4; k++)
			{
				string[] array7 = array5[3 + k].Split(new char[]
				{
					'@'
				});
				list.Add(array7[0]);
				list2.Add(int.Parse(array7[1])); list3.Add(int.Parse(array7[2]));
			}
			this.monsterIds.Add(list);
			this.monsterMin.Add(list2);
			this.monsterMax.Add(list3);
		}

		int num4 = int.Parse(array[num++]);
		for (int l = 0; l < num4; l++)
		{
			string text4 = array[num++];
			string[] array8 = text4.Split(new char[] { '^' });
			string[] array9 = array8[1].Split(new char[] { '@' });
			Vector3 zero2 = Vector3.zero;
			zero2.x = float.Parse(array9[0], CultureInfo.InvariantCulture);
			zero2.y = float.Parse(array9[1], CultureInfo.InvariantCulture);
			zero2.z = float.Parse(array9[2], CultureInfo.InvariantCulture);
			this.treasurePositions.Add(zero2);
			List<string> list4 = new List<string>();
			for (int n = 0; n < 4; n++)
			{
				// Fields 2 to 5 hold the treasure id lists for the four levels.
				list4.Add(array8[2 + n]);
			}
			this.treasureIds.Add(list4);
		}

		// Only the level-0 lists are scanned here. The last treasure with a reward item wins,
		// trying item1, then item2, then item3, so jewelType stays null if none resolve.
		foreach (List<string> current in this.treasureIds)
		{
			string[] array10 = current[0].Split(new char[]
			{
				';',
				','
			});
			string[] array11 = array10;
			for (int num5 = 0; num5 < array11.Length; num5++)
			{
				string treasureId = array11[num5];
				TreasureData treasureData = TreasureData.GetTreasureData(treasureId);
				if (treasureData != null)
				{
					ItemData itemData = GameData.ExtractRewardItem(treasureData.item1);
					ItemData itemData2 = GameData.ExtractRewardItem(treasureData.item2);
					ItemData itemData3 = GameData.ExtractRewardItem(treasureData.item3);
					if (itemData != null)
					{
						this.jewelType = itemData.jewelType;
					}
					else if (itemData2 != null)
					{
						this.jewelType = itemData2.jewelType;
					}
					else if (itemData3 != null)
					{
						this.jewelType = itemData3.jewelType;
					}
				}
			}
		}
	}

	public static StageData GetStage(string stageid)
	{
		return GameData.GetStageData(stageid);
	}


	public string GetJewelType()
	{
		Debug.Log("GetJewelType : " + this.jewelType);
		return this.jewelType;
	}

	public string GetStageTitle()
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(this.id);
		// Titles take the form region-stage, e.g. "3-7".
		return parsingInfoByStageID.regionNumber + "-" + parsingInfoByStageID.stageNumber;
	}
}
