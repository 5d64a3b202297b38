/*
 * Runs one battle scene. Awake loads the player's last stage, spawns its monsters, treasures,
 * islands and walls, builds up to four fleet ships and points a chase camera at slot 0, which acts
 * as leader. Start finds the GUI widgets and popups by hierarchy path, then, if preCam is set,
 * plays an intro camera path with everything paused until it ends or is skipped. Each unpaused
 * Update turns mouse input into fleet orders, refreshes the skill gauge and buttons, ticks timed
 * ship effects and the stage countdown, and once the countdown expires it repeatedly damages every
 * living ship. Ship and monster status callbacks drive the continue, revive, clear and exit flows.
 * The static fields expose battle state to other classes and are cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleT9Controller : MonoBehaviour {

    private Color timeoutAlramColor = Color.white;
    /// <summary>
    /// Particle systems parented to each ship when the stage time first runs out; they are played
    /// on every timeout damage tick.
    /// </summary>
    private List<ParticleSystem> timeoutAttackEffects = new List<ParticleSystem>();
    public Camera preCam;
    public GameObject popupBgBlack;
	/// <summary>
	/// True while the intro camera runs. It blocks the Pause button and makes StopStageCam run only
	/// once, whether it is triggered by Skip or by the end of the camera path.
	/// </summary>
	private bool playingPreCam = false;
	private StageCam stageCam;
	private Marker marker;
	/// <summary>
	/// Set by the "bossDead" monster status; after that UpdateCamera stops changing the field of
	/// view.
	/// </summary>
	private bool bossDead = false;
	
	/// <summary>
	/// Walkability grid indexed [x,z] in one-unit cells, offset by half the stage range so that the
	/// world origin sits at the grid centre; true where no Obstacle-layer collider lies below the
	/// cell's sample point.
	/// </summary>
	public static bool[,] pathmap;
	public static ChaseCamera chaseCam;

    /// <summary>
    /// Four fleet slots, with slot 0 as leader. An entry is null when that fleet slot is empty and
    /// after its ship dies, until a revive or resurrection item recreates it.
    /// </summary>
    public static ShipT9[] ships;
    public static MonsterT9[] monsters;
    public static StageTreasure[] treasures;
    
    /// <summary>
    /// True for attack formation, false for defence; the Order button flips it through
    /// SetAttackMode.
    /// </summary>
    private bool orderState = false;
    /// <summary>
    /// Becomes true only when the intro camera finishes, so OnApplicationFocus does not open the
    /// pause menu during the intro.
    /// </summary>
    private bool startGame = false;
    private StageData stageData;
    private List<long> fleetIDs;
    private GameObject selectedMonsterObj;
    /// <summary>
    /// Monster whose name, icon and HP bar the boss HUD shows in Update; set by clicking a monster.
    /// </summary>
    private MonsterT9 selectedMonster;
	
	/// <summary>
	/// The collider object that was actually clicked, while selectedMonsterObj holds its parent,
	/// which is the object the target marker follows.
	/// </summary>
	public static GameObject selectedMonsterObject = null;
    private Buoy buoy;
	private TargetSelection targetSelection;
	
	private ChangeBattleMode attackMode;
	private ChangeBattleMode defenceMode;
	private ChangeBattleMode StageClear;
	private ChangeBattleMode LevelUp;

    // inspector
    public GameObject controller;
    public GameObject gui;
    public GameObject Popup;
    public Camera UICamera;

    // gui
    private UIButton btnSkill1;
    private UIButton btnSkill2;
    private UIButton btnSkip;
    private UIButton btnMap;
    private UIButton btnItem;
    private UISprite spItem;
    private UIButton btnOrder;
    private UIButton btnPause;
    private UISprite spAttack;
    private UISprite spDefense;
    
    /// <summary>
    /// Starts at the number of spawned monsters and drops on each "dead" monster status; LateUpdate
    /// only adjusts the camera while it is above zero.
    /// </summary>
    private int monsterCount = 0;
    private UISlider skillGauge;
    private UILabel skillGaugeLevel;
    /// <summary>
    /// Skill cooldown in seconds. FireSkill sets it to 0.5, UpdateSkillGauge subtracts deltaTime
    /// each frame, and while it is positive UpdateSkillIcon keeps both skill buttons disabled.
    /// </summary>
    private float skillDelay = 0f;

    private UISlider bossGauge;
    private UILabel bossName;
    private UISprite bossIcon;
    
    /// <summary>
    /// When true, GUIDelegate ignores every click except one on the object whose name equals
    /// blockUIException.
    /// </summary>
    private bool blockUI = false;
    private string blockUIException = null;

    /// <summary>
    /// Seconds left on the stage timer. After expiry it runs down to -1.5 and is reset to 0 on each
    /// timeout damage tick.
    /// </summary>
    private float stageTime;
    private UILabel stageTimeout;
    private UISlicedSprite stageTimeAlarm;
    private GameObject bossHUD;
    
    // popup
    private ItemPopup itemPopup;
    private BattleMenuController menuPopup;
    private ClearPopup clearPopup;
    private ContinuePopup continuePopup;
    
    private JoystickSingleCS joystick;
    private bool joystickMoving = false;

    /// <summary>
    /// Mirrors the last SetPause call; while true, Update does nothing, which also freezes the
    /// stage timer.
    /// </summary>
    private bool pause = false;
    private bool bItemPopup = false;
    
    /// <summary>
    /// Leader's position at death, used to put a revived leader back at that spot.
    /// </summary>
    private Vector3 deadLeaderPosition;
    /// <summary>
    /// Ring markers spawned when entering top view; they are destroyed and the list is cleared when
    /// leaving it.
    /// </summary>
    private List<GameObject> ringEffects;
    #region UIButtonManager
    /// <summary>
    /// 0 means pressed this frame, 1 means held, 2 means not pressed; UpdateInput sets it from
    /// mouse button 0 every frame.
    /// </summary>
    int ButtonState;
    #endregion

    /// <summary>
    /// Shifts the world position by half the grid size and truncates it to a cell index. Example:
    /// with range 100 and pos.x -12.3, the shifted x is 37.7, giving column 37. Positions outside
    /// the grid return false. pathmap must already be built.
    /// </summary>
    public static bool IsMovableArea(Vector3 pos) {
        pos.x += pathmap.GetLength(0)*0.5f;
        pos.z += pathmap.GetLength(1)*0.5f;
        if(pos.x < 0f || pos.x >= pathmap.GetLength(0) || pos.z < 0f || pos.z >= pathmap.GetLength(1)) {
            Debug.Log("Not in range");
            return false;
        }
        return pathmap[(int)pos.x, (int)pos.z];
    }

    /// <summary>
    /// Unsubscribing keeps the persistent player from calling into this destroyed controller, and
    /// nulling the statics keeps later scenes from seeing this battle's objects.
    /// </summary>
    void OnDestroy() {
        Player.GetPlayer().OnValueChanged -= PlayerValueChanged;
        pathmap = null;
        ships = null;
        monsters = null;
        treasures = null;
        chaseCam = null;
    }

    /// <summary>
    /// Slot 0 spawns at the stage's ship position, slots 1 and 2 spawn 3.5 units left and right of
    /// it, and slot 3 spawns 3.5 units behind it on z. Example: a spawn point of (10,0,20) gives
    /// (6.5,0,20), (13.5,0,20) and (10,0,16.5). stageData must already be loaded, which is why
    /// Awake runs InitStage first.
    /// </summary>
    void InitShips() {
        fleetIDs = Player.GetPlayer().Fleet();
        ships = new ShipT9[4];

        Vector3 p = stageData.GetShipInitPosition();
        Vector3[] positions = {p, new Vector3(p.x-3.5f, p.y, p.z), new Vector3(p.x+3.5f, p.y, p.z), new Vector3(p.x, p.y, p.z-3.5f)};
        for(int i=0; i<4; i++) {
            ships[i] = CreateShip(i, positions[i]);
        }
    }

    /// <summary>
    /// Returns null, leaving the slot empty, when the index is past the fleet list or the fleet ID
    /// is 0. Otherwise it subscribes the ship's status events, stores it in ships[i] itself and
    /// starts its skill gauge at half of the maximum (a max of 100 gives 50).
    /// </summary>
    ShipT9 CreateShip(int i, Vector3 position) {
        int index = i;
        if(index >= fleetIDs.Count || fleetIDs[index] == 0) {
            return null;
        }
        
        Debug.Log("Creating ship : " + index);
        ShipProperty prop = Player.GetPlayer().FindShipProperty(fleetIDs[index]);
        ShipT9 ship = ShipT9.Create(i, prop, position);
        ship.OnStatusChanged += new StatusChangedDelegate(ShipStatusChanged);
        ships[i] = ship;
        ships[i].SetSkillGauge(ships[i].GetMaxSkillGauge() * 0.5f);
        return ship;
    }

    /// <summary>
    /// Maps the stage's level string to 0–3 for the monster and treasure factories; any other
    /// string leaves level 0, the same as "easy". The stage timeout also loads here.
    /// </summary>
    void InitStage() {
        stageData = GameData.GetStageData(Player.GetPlayer().GetLastStageID());
        stageData.Init();

        int level = 0;
        switch(GameData.GetStageLevel(Player.GetPlayer().GetLastStageID())) {
        case "easy":   level = 0; break;
        case "normal": level = 1; break;
        case "hard":   level = 2; break;
        case "hero":   level = 3; break;
        }
                               
        // Each monster reports through MonsterStatusChanged, which keeps monsterCount and the
        // boss-death flow in step.
        monsters = stageData.CreateMonsters( level );
        monsterCount = monsters.Length;
        for(int i=0; i<monsterCount; i++) {
            monsters[i].OnStatusChanged += new StatusChangedDelegate(MonsterStatusChanged);
        }

        treasures = stageData.CreateTreasures( level );

        stageData.CreateIslands();
        stageData.CreateWalls();

        stageTime = stageData.GetStageTimeout();
        
        ringEffects = new List<GameObject>();
    }

    /// <summary>
    /// Casts a ray 1000 units down from height 100 at each integer point, from -range/2 up to
    /// range/2-1 on both axes, so cell [i,j] samples the cell's lower corner. This matches the
    /// truncation in IsMovableArea. Example: range 4 samples x at -2, -1, 0 and 1.
    /// </summary>
    void InitPathMap() {
        Vector3 pos = Vector3.up * 100f;

        pos.x = -(stageData.range*0.5f);
        pathmap = new bool[stageData.range,stageData.range];
        for(int i=0; i<stageData.range; i++) {
            pos.z = -(stageData.range*0.5f);
            for(int j=0; j<stageData.range; j++) {
                if( Physics.Raycast(pos, Vector3.down, 1000f, 1<<LayerMask.NameToLayer("Obstacle")) ){
                    Debug.DrawRay(pos, Vector3.down*1000, Color.red, 10f);
                    Debug.Log(""+i+", "+j+" == obstacle");
                    pathmap[i,j] = false;
                } else {
                    pathmap[i,j] = true;
                }
                pos.z += 1;
            }
            pos.x += 1;
        }
    }

    /// <summary>
    /// Order matters: the stage must exist before ships can be placed, and the chase camera and
    /// billboards need ships[0]. This assumes fleet slot 0 holds a ship. The player subscription is
    /// removed again in OnDestroy.
    /// </summary>
    void Awake() {
        Player.GetPlayer().OnValueChanged += new ValueChangedDelegate(PlayerValueChanged);

        InitStage();
		BindBattleMode();
		buoy = Buoy.Create();
		targetSelection = TargetSelection.Create();
        InitShips();
        chaseCam = ChaseCamera.Create(Camera.main, ships[0].gameObject);
        BillboardManager.Init(chaseCam.GetCamera());
        SetLeader(ships[0]);
        GameObject go = GameObject.Find("TopBar");
        go.GetComponent<MainTopController>().Load();
    }

    /// <summary>
    /// Builds the StageCam waypoints. It starts 12 units above the leader, moves to a stage corner,
    /// then to the first non-"normal" monster if one exists, and finally back above the leader
    /// looking at that monster, or at the origin when there is none. The time values are 0, 5, 3
    /// and 2. It waits for the whole path plus 0.1 s before stopping the camera.
    /// </summary>
    IEnumerator RunStartCamera() {
        playingPreCam = true;
        startGame = false;
        Vector3 bossPosition = Vector3.zero;
        // The chase camera is turned off so the StageCam view is the one shown; StopStageCam turns
        // it back on.
        chaseCam.cam.enabled = false;
		SoundManager.PlayBgm("D_BattleStart");
		SetPause(true);
        EnableMainUI(false);
		stageCam = preCam.GetComponent<StageCam>();
		stageCam.mainCam = chaseCam.cam;
		
		stageCam.destinations.Add(ships[0].transform.position + Vector3.up*12f );
        stageCam.lookAts.Add(Vector3.zero);
		stageCam.times.Add(0f);

		stageCam.destinations.Add(new Vector3(-stageData.range*0.5f, 12f, stageData.range*0.5f));
        stageCam.lookAts.Add(Vector3.zero);
        stageCam.times.Add(5f);
        // Only the first non-normal monster gets a waypoint, because of the break.
        for(int i=0; i<monsters.Length; i++)
        {
            if(monsters[i].prop.Type != "normal")
            {
                bossPosition = monsters[i].transform.position;
                
                stageCam.destinations.Add(bossPosition - Vector3.forward*3f + Vector3.up*8f);
                stageCam.lookAts.Add(bossPosition);
                stageCam.times.Add(3f);
                break;
            }
        }

        stageCam.destinations.Add(ships[0].transform.position + Vector3.up*12f );
        stageCam.lookAts.Add(bossPosition);
        stageCam.times.Add(2f);

        stageCam.Play( L.StageName(stageData.id) );
        yield return new WaitForSeconds( stageCam.TotalTime() + 0.1f );
        StartCoroutine( StopStageCam(false) );
    }

    /// <summary>
    /// force is true when the Skip button is pressed and calls Fin to cut the path short. After a
    /// 0.8 s delay it unpauses, enables the main UI, switches the music, turns fog off and marks
    /// the game started. If the "Battle" tutorial has not been seen, it pauses again until the
    /// tutorial's callback.
    /// </summary>
    IEnumerator StopStageCam(bool force) {
        if(!playingPreCam) yield break;
        playingPreCam = false;
        if(stageCam != null)
        {
            btnSkip.gameObject.SetActive(false);
            chaseCam.cam.enabled = true;
            if(force) {
                stageCam.Fin();
            }
            yield return new WaitForSeconds(0.8f);

            SetPause(false);
            EnableMainUI(true);
            SoundManager.PlayBgm("B_Field");
            RenderSettings.fog = false;
            startGame = true;
            if(Player.GetPlayer().GetFTE("Battle") == null && !GameData.SkipFTE)
            {
                SetPause(true);
                EnableMainUI(false);
                FTEManager.ShowFTE("Battle", "FTEBattle", delegate() {
                    SetPause(false);
                    EnableMainUI(true);
                }, 100, 250, true);
                FTEManager.ShowFTEArrow(new Vector3(-120, -290, 0), Vector3.zero);
            }
        }
    }

    /// <summary>
    /// A "bossDead" status whose first value is a Transform pauses play, hides the boss HUD and
    /// marker, and starts the clear sequence. A "dead" status only lowers monsterCount.
    /// </summary>
    void MonsterStatusChanged(string type, params object[] values) {
        if(type == "bossDead") {
            bossDead = true;
            if(values[0] != null && values[0] is Transform) {
                SetPause(true);
                bossHUD.SetActive(false);
				marker.Hide(true);
                StartCoroutine( ClearGame() );
            }
        }
        if(type == "dead") {
            monsterCount--;
        }
    }

    /// <summary>
    /// values[0] holds the ship's slot index. The leader's position is read before the slot is
    /// nulled; leader death pauses the game and opens the continue popup.
    /// </summary>
    void ShipStatusChanged(string type, params object[] values) {
        if(type == "dead") {
            int index = (int)values[0];
            if(index == 0) {
                ReleaseLeader();
                deadLeaderPosition = ships[index].transform.position;
                SetPause(true);
                continuePopup.Show(Callback_Continue);
            }
            ships[index] = null;
        }
    }

    /// <summary>
    /// Continuing calls the revive service when the player has enough MC, and otherwise opens the
    /// MC purchase, whose result and cancel handlers both reopen this popup. Declining finishes the
    /// battle as a loss and loads the world map.
    /// </summary>
    void Callback_Continue(bool bflag) {
        if(bflag) {
            if(Player.GetPlayer().MC>=GameData.GetReviveMC())
                NetworkManager.CallWithLoadingProgress<string>(ReviveResult, "StageService.revive", Player.GetPlayer().GetLastStageID(), Player.GetPlayer().currentBattle.secret);
            else
                GameData.PurchaseMC(MCPurchaseResult, MCPurchaseCancel);
        } else {
            Player.GetPlayer().currentBattle.Finish(false, delegate() {
                LoadingManager.LoadScene(LoadingManager.LoadType.UI,"WorldMap");
            });
        }
    }

    /// <summary>
    /// The 4 s wait lets the stage-clear effect play before the music stops and the clear popup
    /// appears.
    /// </summary>
    IEnumerator ClearGame() {
        StageClear.Play(false);
        yield return new WaitForSeconds(4f);
		
		SoundManager.StopBgm();
        SoundManager.PlaySfx("12_25");
        EnableMainUI(false);

        clearPopup.Show(true);
    }

    /// <summary>
    /// Called from outside this class. When the results fit into the player's inventory, the battle
    /// finishes and the world map loads at once. Otherwise a bag-full message shows, and after 2 s
    /// a bag purchase is offered.
    /// </summary>
    public void ProcessBattleClear() {
        Battle battle = Player.GetPlayer().currentBattle;

        if(battle.ApplyResultToPlayer()) {
            battle.Finish(true, delegate() { AfterBattleFinish(0f); });
        } else {
            GameData.ShowLinePopup(L.T("linepopup.battle.bagfull"), 2f);
            StartCoroutine( ShowPurchaseBagPopup(2f, battle) );
        }
    }

    /// <summary>
    /// On the final stage the ending is shown once, tracked by the "endingpopup" flag; that branch
    /// does not load the world map. Later clears of the final stage, and all other stages, load the
    /// world map after delay.
    /// </summary>
    void AfterBattleFinish(float delay) {
        Battle battle = Player.GetPlayer().currentBattle;

        if(GameData.CheckFinalStage(battle.stageID)) {
            if(!Player.GetPlayer().GetEnding("endingpopup")) {
                Player.GetPlayer().SetEnding("endingpopup", "done");
                Ending.ShowEnding();
            } else {
                StartCoroutine( LoadWorldMap(delay) );
            }
        } else {
            StartCoroutine( LoadWorldMap(delay) );
        }
    }

    /// <summary>
    /// "buy" grants the leftover items and marks them taken. "cancel", "lackgp" and "max" report
    /// how many items were left behind, and "err" shows a connection message. Every result,
    /// including unlisted ones, then finishes the battle as a win and leaves after 2 s so the
    /// message can be read.
    /// </summary>
    IEnumerator ShowPurchaseBagPopup(float delay, Battle battle) {
        yield return new WaitForSeconds(delay);

        GameData.PurchaseBag(delegate(string result) {
            switch(result) {
            case "buy":
                foreach(string id in battle.GetRemainItems()) {
                    Player.GetPlayer().AddItem(id);
                }
                battle.GotRemainItems();
                GameData.ShowLinePopup(L.T("linepopup.battle.allitemadded"), 2f);
                break;
            case "cancel":
            case "lackgp":
            case "max":
                GameData.ShowLinePopup(L.Replace(L.T("linepopup.battle.someitemadded"), new string[]{battle.GetRemainItems().Count.ToString()}), 2f);
                break;
            case "err":
                GameData.ShowLinePopup(L.T("popup.general.connection"), 2f);
                break;
            }

            battle.Finish(true, delegate() { AfterBattleFinish(2f); });
        });
    }

    IEnumerator LoadWorldMap(float delay) {
        yield return new WaitForSeconds(delay);
        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "WorldMap");
    }

    /// <summary>
    /// Acts only when the hit collider's parent is tagged Monster. Non-normal monsters get a
    /// 10-unit target marker and normal ones a 6-unit marker.
    /// </summary>
    void SelectMonster(GameObject obj) {
        if(obj.transform.parent && obj.transform.parent.CompareTag("Monster")) {
            selectedMonsterObj = obj.transform.parent.gameObject;
			selectedMonster = obj.transform.parent.GetComponentInChildren<MonsterT9>();

            if(selectedMonster.prop.Type != "normal") {
                targetSelection.SetTarget(selectedMonsterObj, new Vector3(10f, 10f, 10f));
            } else {
                targetSelection.SetTarget(selectedMonsterObj, new Vector3(6f, 6f, 6f));
            }
			
			selectedMonsterObject = obj;
        }
    }

    /// <summary>
    /// Runs after Awake, so ships[0] exists. The widgets must be bound before SetAttackMode,
    /// UpdateSkillGauge and UpdateTimeout touch them. The battle starts in attack formation with no
    /// sound or effect, and the leader's gauge is set to half its max again.
    /// </summary>
    void Start() {
        GameConfig.showReviewBonusPopup = false;
        popupBgBlack.SetActive(false);
        BindButtons(gui);
        BindSkillGauge(gui);
        BindHUDs(gui);
        BindTimePanel(gui);
        BindSkillButtons(gui, ships[0]);
        BindIndicator(ships[0]);
        BindPopups(Popup);
        ships[0].prop.SkillGauge = ships[0].prop.MaxSkillGauge*0.5f;
        UpdateSkillGauge(true);
        UpdateTimeout(true);
        SetAttackMode(true, false);
        if(preCam != null) {
            StartCoroutine( RunStartCamera() );
        }
    }
	/// <summary>
	/// Destroys any earlier marker and creates a new one tracking each non-"normal" monster.
	/// </summary>
	private void BindIndicator(ShipT9 ship)
	{
		if(marker != null)
			Destroy(marker);
		
		marker = Marker.CreateMarker();
		foreach(MonsterT9 monster in monsters)
		{
			if(monster.prop.Type != "normal")
				marker.Init(monster.gameObject);
		}
	}
    /// <summary>
    /// The two skill button icons show the leader's skill IDs as sprite names.
    /// </summary>
    void BindSkillButtons(GameObject guiObj, ShipT9 ship) {
        btnSkill1 = guiObj.transform.FindChild("BottomBar/SkillIcon1").GetComponent<UIButton>();
        btnSkill2 = guiObj.transform.FindChild("BottomBar/SkillIcon2").GetComponent<UIButton>();

        GameObject child = guiObj.transform.FindChild("BottomBar/SkillIcon1/Background").gameObject;
        UISprite iconSprite1 = child.GetComponent<UISprite>();
        if(iconSprite1 != null) {
            iconSprite1.spriteName = ship.prop.Skill1ID;
        }
        child = guiObj.transform.FindChild("BottomBar/SkillIcon2/Background").gameObject;
        UISprite iconSprite2 = child.GetComponent<UISprite>();
        if(iconSprite2 != null) {
            iconSprite2.spriteName = ship.prop.Skill2ID;
        }
    }

    /// <summary>
    /// Buttons are matched by GameObject name. Every UIEventListener under the GUI sends its clicks
    /// to GUIDelegate, which also switches on the clicked object's name. The attack and defence
    /// icons start as defence until Start calls SetAttackMode.
    /// </summary>
    void BindButtons(GameObject guiObj) {
        UIButton[] btns = guiObj.GetComponentsInChildren<UIButton>();
        for(int i=0; i<btns.Length; i++) {
            switch(btns[i].name) {
            case "Item":    btnItem = btns[i];    break;
            case "Order":   btnOrder = btns[i];   break;
            case "Map":     btnMap = btns[i];     break;
            case "Skip":    btnSkip = btns[i];    break;
            case "Pause":   btnPause = btns[i];   break;
            }
        }

        spItem = guiObj.transform.FindChild("BottomBar/Item/Background").GetComponent<UISprite>();

        spAttack = guiObj.transform.FindChild("BottomBar/Order/Attack").GetComponent<UISprite>();
        spAttack.gameObject.SetActive(false);
        spDefense = guiObj.transform.FindChild("BottomBar/Order/Defense").GetComponent<UISprite>();
        spDefense.gameObject.SetActive(true);

        UIEventListener[] btnListeners = guiObj.GetComponentsInChildren<UIEventListener>();
        for(int i=0; i<btnListeners.Length; i++) {
            btnListeners[i].onClick += new UIEventListener.VoidDelegate( GUIDelegate );
        }
    }

    /// <summary>
    /// The click sound plays even when blockUI rejects the click. Pause does nothing during the
    /// intro camera. SkillIcon1 and SkillIcon2 fire the leader's skill 0 and skill 1.
    /// </summary>
    void GUIDelegate(GameObject go) {
        SoundManager.PlayUISfx("1_1");

        if(blockUI && blockUIException != go.name)
            return;

        switch(go.name) {
        case "Skip":
            StartCoroutine( StopStageCam(true) );
            break;
        case "Order":
            SetAttackMode(!orderState);
            break;
        case "Map":
            SoundManager.PlaySfx("12_20");
            ToggleCameraView();
            break;
        case "Item":
            bItemPopup = !bItemPopup;
            itemPopup.Show(bItemPopup);
            if(bItemPopup)
                spItem.spriteName = "battle_itembutton_002";
            else
                spItem.spriteName = "battle_itembutton_001";
            break;
        case "Pause":
			if(playingPreCam == false)
			{
				menuPopup.ShowMenuPopup(true);
                EnableMainUI(false);
				SetPause(true);
				popupBgBlack.SetActive(true);
			}
			break;
        case "SkillIcon1":
            FireSkill(0);
            break;
        case "SkillIcon2":
            FireSkill(1);
            break;
        }
    }

    /// <summary>
    /// Passes the pause state to every non-null ship, monster and treasure, and to the marker and
    /// item popup. It always hides popupBgBlack, so callers that want the dark background, such as
    /// the Pause handler, turn it on after calling this.
    /// </summary>
    public void SetPause(bool tf) {
        pause = tf;
        popupBgBlack.SetActive(false);

        for(int i = 0; i < ships.Length; i++) {
            if(ships[i] != null) {
                ships[i].SetPause( tf );
            }
        }
        for(int i = 0; i < monsters.Length; i++) {
            if(monsters[i] != null) {
                monsters[i].SetPause( tf );
            }
        }
        for(int i = 0; i < treasures.Length; i++) {
            if(treasures[i] != null) {
                treasures[i].SetPause( tf );
            }
        }
        marker.Hide(tf);
        itemPopup.SetPause( tf );
    }
    #region result void
    /// <summary>
    /// Any purchase outcome returns to the continue popup so the player can try again; on "err" the
    /// value is the message to show.
    /// </summary>
    void MCPurchaseResult(string result, object value) {
        switch(result) {
        case "ok": break;
        case "err": GameData.ShowLinePopup((string)value, 2f); break;
        }
        continuePopup.Show(Callback_Continue);
    }

    void MCPurchaseCancel() {
        continuePopup.Show(Callback_Continue);
    }
    #endregion

    /// <summary>
    /// Swaps the attack and defence icons and sets the leader's fleet formation. With
    /// playingEffect, it plays the chosen mode's sound and effect and resets the other mode's
    /// effect.
    /// </summary>
    private void SetAttackMode(bool tf, bool playingEffect = true) {
        orderState = tf;
        spAttack.gameObject.SetActive( orderState );
        spDefense.gameObject.SetActive( !orderState );
        ships[0].SetFleetAttackFormation( orderState );
        if(playingEffect) { 
            if(orderState) {
                SoundManager.PlayUISfx("12_18");
                attackMode.Play(true);
                defenceMode.Reset();
            }
            else {
                SoundManager.PlayUISfx("12_19");
                defenceMode.Play(true);
                attackMode.Reset();
            }
        }
    }

    /// <summary>
    /// On "ok" the revive cost is spent. Each dead ship with a DeadCrosses entry is recreated there
    /// and reborn, with the leader moved back to deadLeaderPosition and the cross destroyed. Living
    /// ships are reborn in place, and slots with neither stay empty. Every present ship gets the
    /// effect, revive protection lasts 6 s, and the stage timer restarts at full. "iv" does
    /// nothing; "ne" opens the MC purchase.
    /// </summary>
    void ReviveResult(string result) {
        switch(result) {
        case "ok":
            Player.GetPlayer().UseMC( GameData.GetReviveMC() );
            for(int i=0; i<4; i++) {
                if(ships[i] == null && ShipT9.DeadCrosses[i] != null) {
                    ships[i] = CreateShip(i, ShipT9.DeadCrosses[i].gameObject.transform.position);
                    ships[i].prop.Rebirth();
                    if(i==0) {
                        ships[i].transform.position = deadLeaderPosition;
                    }
                    Destroy(ShipT9.DeadCrosses[i].gameObject);
                } else if(ships[i] != null) {
                    ships[i].prop.Rebirth();
                }
                if(ships[i] != null) {
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.COMBINE_EFFECT, 0f);
                }
            }
            isReviveState = true;
            Invoke("EndReviveState", 6f);

            stageTime = stageData.GetStageTimeout();
            UpdateTimeout(true);

            SetLeader(ships[0]);
            SetPause(false);
            break;
        case "iv":
            break;
        case "ne":
            GameData.PurchaseMC(MCPurchaseResult, MCPurchaseCancel);
            break;
        }
    }

    /// <summary>
    /// Static so other classes can read it; set by ReviveResult and cleared 6 s later through
    /// Invoke.
    /// </summary>
    public static bool isReviveState = false;
    void EndReviveState() {
        isReviveState = false;
    }

    void ReleaseLeader() {
    }

    /// <summary>
    /// Only retargets the chase camera, so ship must not be null.
    /// </summary>
    void SetLeader(ShipT9 ship) {
        chaseCam.SetTarget(ship.gameObject);
    }

    /// <summary>
    /// Quick slots 0–3. Returns true only when the slot holds an item and the player actually used
    /// it up; the effect is applied only in that case.
    /// </summary>
    public bool UseItem(int index) {
        if(index >= 4)
            return false;

        string itemId = Player.GetPlayer().GetQuickSlot(index);
        if(itemId != null) {
            if(Player.GetPlayer().UseQuickSlotItem(index)) {
                ApplyItemEffect(itemId);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Value 1 of the item's skill is either a percentage or a flat amount, depending on the case;
    /// value 2 is the duration for the timed cases.
    /// </summary>
    void ApplyItemEffect(string itemId) {
        ItemData item = ItemData.Get(itemId);
        int i;

        // Item effects reach every fleet slot, 0 to 3.
        switch(item.GetSkillId()) {
        // Recreates each dead ship that has a DeadCrosses entry with HP set to MaxHPTotal times
        // value percent. Example: MaxHPTotal 2000 and value 30 give 600 HP and RESURRECT_50, since
        // 30 is at least 30 but below 50.
        case "resurrection_rate_hp":
            for(i=0; i<4; i++) {
                if(ships[i] == null && ShipT9.DeadCrosses[i] != null) {
                    float value = item.GetSkillValue(1);
                    ships[i] = CreateShip(i, ShipT9.DeadCrosses[i].gameObject.transform.position);
                    ships[i].prop.HP = (int)(ships[i].prop.MaxHPTotal * (value*0.01f));
                    if(value >= 50f) {
                        EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.RESURRECT_80, 0f);
                    } else if(value >= 30f) {
                        EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.RESURRECT_50, 0f);
                    } else {
                        EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.RESURRECT_20, 0f);
                    }
                    Destroy(ShipT9.DeadCrosses[i].gameObject);
                }
            }
            break;
        // Heals each living ship by MaxHP times percent, with the effect tier set by cut-offs at
        // 25 and 15. Example: MaxHP 1200 and percent 20 heal 240 with CURE_50.
        case "heal_rate_hp":
            float percent = item.GetSkillValue(1);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    if(percent >= 25f) {
                        ships[i].Heal((int)(ships[i].prop.MaxHP * (percent*0.01f)), null, EffectType.CURE_80);
                    } else if(percent >= 15f) {
                        ships[i].Heal((int)(ships[i].prop.MaxHP * (percent*0.01f)), null, EffectType.CURE_50);
                    } else {
                        ships[i].Heal((int)(ships[i].prop.MaxHP * (percent*0.01f)), null, EffectType.CURE_20);
                    }
                }
            }
            break;
        // The bonus is a share of base plus extra AP. Example: AP 100, APPlus 20 and 10 percent
        // give a 12 AP timed bonus for durationAP.
        case "ap_rate":
            float percentAP = item.GetSkillValue(1);
            float durationAP = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("ap", (ships[i].prop.AP+ships[i].prop.APPlus) * (percentAP*0.01f), durationAP);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.AP_BOOST, durationAP);
                }
            }
            break;
        case "dp_rate":
            float percentDP = item.GetSkillValue(1);
            float durationDP = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("dp", (ships[i].prop.DP+ships[i].prop.DPPlus) * (percentDP*0.01f), durationDP);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.DP_BOOST, durationDP);
                }
            }
            break;
        case "critical_rate":
            float percentCritical = item.GetSkillValue(1);
            float durationCritical = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("critical", (ships[i].prop.Critical+ships[i].prop.CriticalPlus) * (percentCritical*0.01f), durationCritical);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.BOOST, durationCritical);
                }
            }
            break;
        // The speed item boosts the "reload" stat, scaled from Reload plus ReloadPlus.
        case "speed_rate":
            float percentSpeed = item.GetSkillValue(1);
            float durationSpeed = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("reload", (ships[i].prop.Reload+ships[i].prop.ReloadPlus) * (percentSpeed*0.01f), durationSpeed);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.RELOAD_BOOST, durationSpeed);
                }
            }
            break;
        // Flat bonus: value 1 is added as-is for value 2 seconds, with no scaling by the ship's
        // stats.
        case "ap":
            float valueAP = item.GetSkillValue(1);
            float durationAPAbs = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("ap", valueAP, durationAPAbs);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.AP_BOOST, durationAPAbs);
                }
            }
            break;
        case "dp":
            float valueDP = item.GetSkillValue(1);
            float durationDPAbs = item.GetSkillValue(2);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    ships[i].ApplyTimedEffect("dp", valueDP, durationDPAbs);
                    EffectManager.ApplyEffect(ships[i].GetRenderObject(), EffectType.DP_BOOST, durationDPAbs);
                }
            }
            break;
        // Flat heal, with the effect tier set by cut-offs at 1500, 900 and 500. Example: 1000
        // heals 1000 with CURE_7.
        case "heal_hp":
            float valueHP = item.GetSkillValue(1);
            for(i=0; i<4; i++) {
                if(ships[i] != null) {
                    if(valueHP >= 1500f) {
                        ships[i].Heal((int)valueHP, null, EffectType.CURE_8);
                    } else if(valueHP >= 900f) {
                        ships[i].Heal((int)valueHP, null, EffectType.CURE_7);
                    } else if(valueHP >= 500f) {
                        ships[i].Heal((int)valueHP, null, EffectType.CURE_5);
                    } else {
                        ships[i].Heal((int)valueHP, null, EffectType.CURE_3);
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// The 0.5 s delay starts on any press that passes the checks, even when the skill is not
    /// applied. The gauge is charged only when it covers the price and ApplySkill succeeds.
    /// Example: gauge 80 and price 50 leave 30.
    /// </summary>
    private void FireSkill(int index) {
        if( skillDelay > 0 )
            return;
        if( ships[0] == null )
            return;
        float gauge = ships[0].GetSkillGauge();
        skillDelay = 0.5f;
        if(index == 0) {
            int skillPrice = GameData.GetSkillPrice(ships[0].prop.Skill1ID);
            if(gauge >= skillPrice && ships[0].ApplySkill(0)) {
                ships[0].SetSkillGauge( gauge - skillPrice );
            }
        } else if(index == 1) {
            int skillPrice = GameData.GetSkillPrice(ships[0].prop.Skill2ID);
            if(gauge >= skillPrice && ships[0].ApplySkill(1)) {
                ships[0].SetSkillGauge( gauge - skillPrice );
            }
        }
    }
    /// <summary>
    /// Entering top view pauses play and disables Pause, Item and both skill buttons; Map and Order
    /// stay enabled so the view can be left. It places rings on living monsters, on treasures
    /// (ItemRing for gold, BoxRing otherwise) and on the leader. Leaving reverses this and destroys
    /// the rings.
    /// </summary>
    public void ToggleCameraView() {
        if(chaseCam.viewMode == ChaseCamera.ChaseCameraMode.Top) {
            chaseCam.SetCameraView(ChaseCamera.ChaseCameraMode.Default);
            SetPause(false);

            btnPause.isEnabled = true;
            btnItem.isEnabled = true;
            btnSkill1.isEnabled = true;
            btnSkill2.isEnabled = true;

            foreach(GameObject e in ringEffects) {
                Destroy(e);
            }
            ringEffects.Clear();
        } else {
            btnPause.isEnabled = false;
            btnItem.isEnabled = false;
            btnSkill1.isEnabled = false;
            btnSkill2.isEnabled = false;

            chaseCam.SetCameraView(ChaseCamera.ChaseCameraMode.Top);
            SetPause(true);

            GameObject effectObj;
            foreach(MonsterT9 monster in monsters) {
                if(monster != null && !monster.IsDead()) {
                    effectObj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.BATTLE_ENV, "MonsterRing");
                    effectObj.transform.position = monster.transform.position;
                    ringEffects.Add(effectObj);
                }
            }
            foreach(StageTreasure treasure in treasures) {
                if(treasure != null && !treasure.IsDead()) {
                    if(treasure.IsGold())
                        effectObj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.BATTLE_ENV, "ItemRing");
                    else
                        effectObj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.BATTLE_ENV, "BoxRing");
                    effectObj.transform.position = treasure.transform.position;
                    ringEffects.Add(effectObj);
                }
            }
            if(ships[0] != null && !ships[0].IsDead()) {
                effectObj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.BATTLE_ENV, "ShipRing");
                effectObj.transform.position = ships[0].transform.position;
                ringEffects.Add(effectObj);
            }
        }
    }

    /// <summary>
    /// Shows or hides the boss HUD by moving it off-screen to x -1000 instead of deactivating it.
    /// </summary>
    void EnableBossHUD(bool tf) {
        if(tf) {
            bossHUD.transform.position = new Vector3(0f,0f,-100f);
        } else {
            bossHUD.transform.position = new Vector3(-1000f,0f,-100f);
        }
    }

    void BlockUI(bool tf, string exception) {
        Debug.Log( "Block UI :  " + tf + " - " + exception );
        blockUI = tf;
        blockUIException = exception;
    }

    /// <summary>
    /// Covers six buttons; Skip is not included, so it stays usable while the intro keeps the rest
    /// disabled.
    /// </summary>
    public void EnableMainUI(bool tf) {
        btnMap.isEnabled = tf;
        btnOrder.isEnabled = tf;
        btnItem.isEnabled = tf;
        btnSkill1.isEnabled = tf;
        btnSkill2.isEnabled = tf;
        btnPause.isEnabled = tf;
    }

    void AttachBattleTempIcons(string id, Sprite sprite) {
        sprite.Setup(100f, 100f, new Vector2(0f,100f), new Vector2(100f,100f), ResourceManager.MakeMaterialFromTexture(ResourceManager.ResourceType.ITEMICON, id, false));
    }

    void BindSkillGauge(GameObject gui) {
        skillGauge = gui.transform.Find("BottomBar/GaugeBar").GetComponent<UISlider>();
        skillGaugeLevel = gui.transform.Find("BottomBar/GaugeLevel").GetComponent<UILabel>();
    }

    void BindTimePanel(GameObject gui) {
        GameObject child = gui.transform.Find("Etc/Time/Time").gameObject;
        stageTimeout = child.GetComponent<UILabel>();
        
        child = gui.transform.Find("Etc/Time/TimeAlarm").gameObject;
        stageTimeAlarm = child.GetComponent<UISlicedSprite>();
    }
    /// <summary>
    /// The item, menu and clear popups get a reference back to this controller. The continue popup
    /// is given its callback on each Show call instead.
    /// </summary>
    void BindPopups(GameObject popup) {
        itemPopup = popup.transform.Find("ItemPopupPanel/ItemPopup").GetComponent<ItemPopup>();
        itemPopup.SetMainController(this);

        menuPopup = popup.transform.Find("Menu").GetComponent<BattleMenuController>();
        menuPopup.SetMainController(this);

        clearPopup = popup.transform.Find("ClearPopupPanel/ClearPopup").GetComponent<ClearPopup>();
        clearPopup.SetMainController(this);

        continuePopup = popup.transform.Find("ContinuePopupPanel/ContinuePopup").GetComponent<ContinuePopup>();
    }

    /// <summary>
    /// The HUD starts hidden; Update shows it once a monster is selected.
    /// </summary>
    void BindHUDs(GameObject gui) {
        bossHUD = gui.transform.Find("Etc/MonsterInfo").gameObject;
        bossGauge = gui.transform.Find("Etc/MonsterInfo/Bar").GetComponent<UISlider>();
        bossName = gui.transform.Find("Etc/MonsterInfo/Name").GetComponent<UILabel>();
        bossIcon = gui.transform.Find("Etc/MonsterInfo/Portrait").GetComponent<UISprite>();
        bossHUD.SetActive(false);
    }
	
	/// <summary>
	/// Creates the four mode effects under the inspector-assigned gui object; Awake calls this
	/// before Start binds the rest of the GUI.
	/// </summary>
	private void BindBattleMode()
	{
		attackMode = ChangeBattleMode.CreateAttackMode(gui);
		defenceMode = ChangeBattleMode.CreateDefenceMode(gui);
		StageClear = ChangeBattleMode.CreateStageClear(gui);
		LevelUp = ChangeBattleMode.CreateLevelUp(gui);
	}

    /// <summary>
    /// Only "levelup" is handled, playing the level-up effect.
    /// </summary>
    void PlayerValueChanged(string type, object value) {
        switch(type) {
        case "levelup":
            LevelUp.Play(true);
            break;
        }
    }
    #region UIButtonManager
    /// <summary>
    /// A ray from the UI camera is cast first; if it hits anything, the press is treated as UI and
    /// ignored here. Otherwise a main-camera ray is cast against layers 0 and 4, Unity's built-in
    /// Default and Water layers. A water hit places the buoy only on the press frame but reorders
    /// the fleet move on every held frame. A monster hit hides the buoy, selects the monster and
    /// orders an attack move toward it.
    /// </summary>
    private void UpdateInput() {
        if(Input.GetMouseButtonDown(0))
            ButtonState = 0;
        else if(Input.GetMouseButton(0))
            ButtonState = 1;
        else
            ButtonState = 2;
        if(ButtonState < 2) {
            RaycastHit hit;
            Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);

            if(Physics.Raycast(ray, out hit) == false) {
                int mask = 1<<4;
                mask |= 1;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if( Physics.Raycast(ray, out hit, Mathf.Infinity, mask) ) {
                    if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Water") ) {
                        if( ButtonState == 0 )
                            buoy.SetBuoyAt( hit.point );
                        if( ships[0] != null )
                            ships[0].FleetMoveTo( hit.point, ShipMovementTactic.MOVE);
                    } else if( hit.collider.gameObject.CompareTag("Monster") || hit.collider.gameObject.CompareTag("MonsterTarget"))
                    {
                        buoy.Enalbed(false);
                        SelectMonster( hit.collider.gameObject );
                        ships[0].FleetMoveTo( hit.collider.gameObject.transform.position, ShipMovementTactic.ATTACK_MOVE);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// skillDelay counts down only while the leader is alive. The slider and the "current/max"
    /// label refresh every 10th frame unless force is set.
    /// </summary>
    void UpdateSkillGauge(bool force=false) {
        if(ships[0] != null) {
            skillDelay -= Time.deltaTime;
            if(force || ((Time.frameCount % 10) == 0)) {
                skillGauge.sliderValue = ships[0].GetSkillGaugeValue();
                skillGaugeLevel.text = ((int)ships[0].GetSkillGauge()).ToString() + "/" + ((int)ships[0].GetMaxSkillGauge()).ToString();
            }
        }
    }
    /// <summary>
    /// Each skill button is enabled only when there is no cooldown and the leader's gauge covers
    /// that skill's price.
    /// </summary>
    void UpdateSkillIcon() {
        if(btnSkill1 == null || btnSkill2 == null)
            return;

        if(skillDelay <= 0) {
            float skillGauge = ships[0].GetSkillGauge();
            float skillPrice = (float)GameData.GetSkillPrice(ships[0].prop.Skill1ID);
            if(skillGauge < skillPrice) {
                btnSkill1.isEnabled = false;
            } else {
                btnSkill1.isEnabled = true;
            }
            skillPrice = (float)GameData.GetSkillPrice(ships[0].prop.Skill2ID);
            if(skillGauge < skillPrice) {
                btnSkill2.isEnabled = false;
            } else {
                btnSkill2.isEnabled = true;
            }
        } else {
            btnSkill1.isEnabled = false;
            btnSkill2.isEnabled = false;
        }
    }

    /// <summary>
    /// Advances every living ship's timed stat effects by the frame time.
    /// </summary>
    void UpdateShipTimedEffect() {
        foreach(ShipT9 ship in ships) {
            if(ship != null) {
                ship.prop.UpdateTimedEffect( Time.deltaTime );
            }
        }
    }

    /// <summary>
    /// Makes the timeout setup happen once per expiry; it resets while the timer is positive, for
    /// example after a revive restores the time.
    /// </summary>
    bool timeoutAttackStarted = false;
    /// <summary>
    /// On first expiry this shows a message and attaches a stopped effect to each ship. Each time
    /// the timer reaches -1.5 it is reset to 0 and every living ship takes 15% of its MaxHPTotal,
    /// so MaxHPTotal 1000 loses 150 about every 1.5 unpaused seconds. Before expiry the label
    /// refreshes every 10th frame. Under 30 s the alarm pulses, and the "BattleTime" tutorial shows
    /// once.
    /// </summary>
    void UpdateTimeout(bool force=false) { 
        stageTime -= Time.deltaTime;

        if(stageTime <= 0f) {
            if(!timeoutAttackStarted) {
                timeoutAttackEffects.Clear();
                timeoutAttackStarted = true;
                GameData.ShowLinePopup(L.T("popup.stage.ramon"), 2f);
                foreach(ShipT9 ship in ships) {
                    if(ship != null) {
                        GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SKILL, "ramon_attacked");
                        effect.transform.parent = ship.transform;
                        effect.transform.localPosition = Vector3.up;
                        timeoutAttackEffects.Add( effect.GetComponent<ParticleSystem>() );
                        timeoutAttackEffects[timeoutAttackEffects.Count-1].Stop();
                    }
                }
            }

            // attack
            if(stageTime <= -1.5f) {
                stageTime = 0f;
                foreach(ShipT9 ship in ships) {
                    if(ship != null && !ship.IsDead()) {
                        ship.Hit((int)(ship.prop.MaxHPTotal*0.15f), ship, EffectType.ATTACKED, false);
                    }
                }
                foreach(ParticleSystem e in timeoutAttackEffects) {
                    if(e != null && !e.isPlaying) { 
                        e.Play();
                    }
                }
            }
        } else {
            timeoutAttackStarted = false;

            if(force || ((Time.frameCount % 10) == 0)) {
                stageTimeout.text = ((int)(stageTime)).ToString();
            }

            if(stageTime < 30f) {
                stageTimeAlarm.gameObject.SetActive(true);
                Color color = stageTimeAlarm.color;
                // Alpha follows a sine of the rendered frame count, mapped from -1..1 to 0..1,
                // repeating about every 63 frames.
                color.a = Mathf.Sin(Time.renderedFrameCount*0.1f)*0.5f + 0.5f;
                stageTimeAlarm.color = color;
                
                if(Player.GetPlayer().GetFTE("BattleTime") == null && !GameData.SkipFTE)
                {
                    SetPause(true);
                    EnableMainUI(false);
                    FTEManager.ShowFTE("BattleTime", "FTEBattleTime", delegate() {
                        SetPause(false);
                        EnableMainUI(true);
                    }, 100, 250, true);
                    FTEManager.ShowFTEArrow(new Vector3(128, 415, 0), new Vector3(0, 0, 90));
                }
            } else {
                stageTimeAlarm.gameObject.SetActive(false);
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Losing focus during live play, after the intro and when not already paused, opens the pause
    /// menu in the same way as the Pause button.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if( !focusStatus && startGame && pause != true)
        {
            menuPopup.ShowMenuPopup(true);
            EnableMainUI(false);
			SetPause(true);
			popupBgBlack.SetActive(true);
        }
    }

    /// <summary>
    /// While paused, input, skills, timed effects and the stage timer all stop. The boss HUD's name
    /// and icon change only when the selection changes, but its HP bar updates every frame.
    /// </summary>
    void Update() {
        if(pause) return;
        UpdateInput();
        UpdateSkillGauge();
        UpdateSkillIcon();
        UpdateShipTimedEffect();
        UpdateTimeout();

        if(selectedMonster != null) {
            if(prevSelectedMonster != selectedMonster) {
                bossHUD.SetActive(true);
                bossName.text = selectedMonster.GetName();
                bossIcon.spriteName = selectedMonster.GetIconName();
                prevSelectedMonster = selectedMonster;
            }
            bossGauge.sliderValue = selectedMonster.GetHPGauge();
        }
        else {
            bossHUD.SetActive(false);
        }
    }
    /// <summary>
    /// The last monster whose name and icon were written to the boss HUD, so they are not rewritten
    /// every frame.
    /// </summary>
    MonsterT9 prevSelectedMonster = null;

    /// <summary>
    /// Camera zoom runs only while monsterCount is above zero.
    /// </summary>
    void LateUpdate() {
        if(monsterCount > 0)
            UpdateCamera();
    }

    /// <summary>
    /// At full leader speed the field of view widens by 5 degrees per second up to 37; otherwise it
    /// narrows by 1 degree per second down to 30. Example: going from 30 to 37 takes 1.4 s, and
    /// coming back takes 7 s. Zoom stops changing after a boss dies.
    /// </summary>
    void UpdateCamera() {
        if(Camera.main == null) {
            return;
        }
        if(!bossDead) {
			if(ships[0] != null && ships[0].motor.GetCurrentSpeed() >= ships[0].motor.GetMaxSpeed()) {
				Camera.main.fieldOfView += Time.deltaTime*5;
				if(Camera.main.fieldOfView > 37f) {
					Camera.main.fieldOfView = 37f;
				}
			}
			else {
				Camera.main.fieldOfView -= Time.deltaTime;
				if(Camera.main.fieldOfView < 30f) {
					Camera.main.fieldOfView = 30f;
				}
			}
		}
    }
}
