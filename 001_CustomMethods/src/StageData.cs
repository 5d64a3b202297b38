/*
 * Describes one stage and unpacks its meta string into spawn data: Init runs Parse once, filling
 * the ship start, island, monster-zone and treasure-spot lists and picking a jewel type. The
 * Create methods read those lists to build islands, monsters, treasures and boundary walls, so
 * Init must come before any of them. Zones and spots each hold four per-level entries that the
 * level argument indexes, so it must be 0 to 3.
 */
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
	/// The flag keeps Parse from rebuilding the lists on repeated calls.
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

	/// <summary>
	/// Grows linearly with energy: energy 3 gives 1 + 120 = 121.
	/// </summary>
	public float GetStageTimeout()
	{
		return 1 + this.energy * 40;
	}
	/// <summary>
	/// One entry per treasure spot, chosen uniformly among that spot's ids for the level; ids may
	/// be separated by ';' or ',', so "t1;t2,t3" gives three candidates.
	/// </summary>
	public StageTreasure[] CreateTreasures(int level)
	{
		StageTreasure[] result = new StageTreasure[this.treasureIds.Count];
		for (int i = 0; i < result.Length; i++)
		{
			string[] ids = this.treasureIds[i][level].Split(new char[]
			{
				';',
				','
			});
			if (ids.Length > 0)
			{
				result[i] = StageTreasure.Create(ids[UnityEngine.Random.Range(0, ids.Length)], this.treasurePositions[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Parse fills the four island lists together, so index i lines up across them.
	/// </summary>
	public StageIsland[] CreateIslands()
	{
		StageIsland[] result = new StageIsland[this.islandIds.Count];
		for (int i = 0; i < islandIds.Count; i++)
		{
			result[i] = StageIsland.Create(this.islandIds[i], this.islandPositions[i], this.islandRotations[i], this.islandScales[i]);
		}
		return result;
	}
	public MonsterT9[] CreateMonsters(int level)
	{
		List<MonsterT9> monsters = new List<MonsterT9>();
		for (int i = 0; i < this.monsterIds.Count; i++)
		{
			string[] ids = this.monsterIds[i][level].Split(new char[]
			{
				','
			});
			// The int overload of Random.Range excludes its upper bound, hence the + 1: min 2 and
			// max 4 spawn 2, 3 or 4 monsters.
			int count = UnityEngine.Random.Range(this.monsterMin[i][level], this.monsterMax[i][level] + 1);
			if (ids.Length > 0)
			{
				int spawned = 0;
				while (spawned < count)
				{
					// Each spawn draws its id independently, so the same id can repeat.
					MonsterProperty prop = MonsterData.Get(ids[UnityEngine.Random.Range(0, ids.Length)]).CreateProprty();
					MonsterT9 monster = MonsterT9.Create(prop);
					monsters.Add(monster);
					// The int overload yields whole degrees 0 to 359.
					float angle = UnityEngine.Random.Range(0, 360);
					// Distance is 15% to 50% of the zone range: range 20 gives 3 to 10, passed
					// with the zone position and angle to Util.Circle.
					float distance = UnityEngine.Random.Range(this.monsterRanges[i] * 0.15f, this.monsterRanges[i] * 0.5f);
					monster.transform.position = Util.Circle(this.monsterPositions[i], angle, distance);
					// Faces the ship's starting point, not its current position.
					monster.transform.LookAt(this.GetShipInitPosition());
					spawned++;
				}
			}
		}
		return monsters.ToArray();
	}

	public StageWall[] CreateWalls()
	{
		// The cast truncates: range 101 gives half 50, placing walls 50 out on each side along x
		// and z, each scaled 100 wide, 5 high and 1 deep.
		int half = (int)(this.range * 0.5f);
		StageWall[] walls = new StageWall[4];
		walls[0] = StageWall.Create("RangeWall2", Vector3.left * half, Quaternion.Euler(0f, 90f, 0f), new Vector3(half * 2, 5f, 1f));
		walls[1] = StageWall.Create("RangeWall2", Vector3.right * half, Quaternion.Euler(0f, 270f, 0f), new Vector3(half * 2, 5f, 1f));
		walls[2] = StageWall.Create("RangeWall2", Vector3.forward * half, Quaternion.Euler(0f, 180f, 0f), new Vector3(half * 2, 5f, 1f));
		walls[3] = StageWall.Create("RangeWall2", Vector3.back * half, Quaternion.Euler(0f, 0f, 0f), new Vector3(half * 2, 5f, 1f));
		return walls;
	}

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

		int next = 0;
		// Tokens split on '$' or tab and are consumed in order by the running next index: ship
		// position, island count and islands, zone count and zones, spot count and spots.
		string[] tokens = this.meta.Split(new char[]{ '$', '\t' });
		string[] vector = tokens[next++].Split(new char[] { '@' });
		// Vectors are x@y@z, parsed with the invariant culture so '.' decimals read the same on
		// any locale.
		this.shipInitPosition = new Vector3(float.Parse(vector[0], CultureInfo.InvariantCulture), float.Parse(vector[1], CultureInfo.InvariantCulture), float.Parse(vector[2], CultureInfo.InvariantCulture));

		int islandCount = int.Parse(tokens[next++]);
		for (int i = 0; i < islandCount; i++)
		{
			// Each island is id^position^rotation^scale; the rotation holds four quaternion
			// components x@y@z@w, stored as given.
			string island = tokens[next++];
			string[] fields = island.Split(new char[] { '^' });
			string[] rotation;

			this.islandIds.Add(fields[0]);

			vector = fields[1].Split(new char[] { '@' });
			Vector3 islandPosition = Vector3.zero;
			islandPosition.x = float.Parse(vector[0], CultureInfo.InvariantCulture); islandPosition.y = float.Parse(vector[1], CultureInfo.InvariantCulture); islandPosition.z = float.Parse(vector[2], CultureInfo.InvariantCulture);
			this.islandPositions.Add(islandPosition);

			rotation = fields[2].Split(new char[] { '@' });
			Quaternion islandRotation = default(Quaternion);
			islandRotation.x = float.Parse(rotation[0], CultureInfo.InvariantCulture);
			islandRotation.y = float.Parse(rotation[1], CultureInfo.InvariantCulture);
			islandRotation.z = float.Parse(rotation[2], CultureInfo.InvariantCulture);
			islandRotation.w = float.Parse(rotation[3], CultureInfo.InvariantCulture);
			this.islandRotations.Add(islandRotation);

			vector = fields[3].Split(new char[] { '@' });
			Vector3 islandScale = Vector3.zero;
			islandScale.x = float.Parse(vector[0], CultureInfo.InvariantCulture); islandScale.y = float.Parse(vector[1], CultureInfo.InvariantCulture); islandScale.z = float.Parse(vector[2], CultureInfo.InvariantCulture);

			this.islandScales.Add(islandScale);
		}

		int zoneCount = int.Parse(tokens[next++]);
		for (int j = 0; j < zoneCount; j++)
		{
			// A zone holds its range in fields[1], its position in fields[2], and four level
			// groups in fields[3] to fields[6], each ids@min@max with comma-separated ids.
			string zone = tokens[next++];
			string[] fields = zone.Split(new char[] { '^' });

			this.monsterRanges.Add(float.Parse(fields[1], CultureInfo.InvariantCulture));

			string[] position = fields[2].Split(new char[] { '@' });
			Vector3 zonePosition = Vector3.zero;
			zonePosition.x = float.Parse(position[0], CultureInfo.InvariantCulture);
			zonePosition.y = float.Parse(position[1], CultureInfo.InvariantCulture);
			zonePosition.z = float.Parse(position[2], CultureInfo.InvariantCulture);
			this.monsterPositions.Add(zonePosition);

			List<string> ids = new List<string>();
			List<int> mins = new List<int>();
			List<int> maxes = new List<int>();
			for (int k = 0; k < 4; k++)
			{
				string[] group = fields[3 + k].Split(new char[]
				{
					'@'
				});
				ids.Add(group[0]);
				mins.Add(int.Parse(group[1])); maxes.Add(int.Parse(group[2]));
			}
			this.monsterIds.Add(ids);
			this.monsterMin.Add(mins);
			this.monsterMax.Add(maxes);
		}

		int spotCount = int.Parse(tokens[next++]);
		for (int l = 0; l < spotCount; l++)
		{
			// Position is in fields[1]; fields[2] to fields[5] hold four per-level id lists, kept
			// unsplit until CreateTreasures.
			string spot = tokens[next++];
			string[] fields = spot.Split(new char[] { '^' });
			string[] position = fields[1].Split(new char[] { '@' });
			Vector3 spotPosition = Vector3.zero;
			spotPosition.x = float.Parse(position[0], CultureInfo.InvariantCulture);
			spotPosition.y = float.Parse(position[1], CultureInfo.InvariantCulture);
			spotPosition.z = float.Parse(position[2], CultureInfo.InvariantCulture);
			this.treasurePositions.Add(spotPosition);
			List<string> ids = new List<string>();
			for (int n = 0; n < 4; n++)
			{
				ids.Add(fields[2 + n]);
			}
			this.treasureIds.Add(ids);
		}

		// Only level 0 lists are scanned. Each treasure found supplies the jewel type of its first
		// non-null item among item1 to item3; later treasures overwrite earlier ones, and with no
		// match jewelType stays null.
		foreach (List<string> current in this.treasureIds)
		{
			string[] ids = current[0].Split(new char[]
			{
				';',
				','
			});
			for (int k = 0; k < ids.Length; k++)
			{
				string treasureId = ids[k];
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
		// Joins region and stage numbers with a dash, so 2 and 5 give "2-5".
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(this.id);
		return parsingInfoByStageID.regionNumber + "-" + parsingInfoByStageID.stageNumber;
	}
}
