/*
 * Drives the detail panel for one ship in the dock. Awake caches the child bars, sprites, labels
 * and click listeners, and wires the click, press and drag handlers. SettingView binds a ship,
 * fills its data one frame later through DataLoading, and slides the bars in with iTween. Clicks
 * are dispatched by the clicked object's parent name to a fleet position overview with three
 * buttons, a sell flow that asks through NotifyPopup and calls the server, or fly-out animations
 * that leave the view. Dragging the panel hides the bars and pans the main camera. ChangePosition,
 * DeletedShip and gesture handling rely on the parent and delegates that SettingView(target, ship)
 * sets, so that overload must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DetailShipPopUpController : DockBaseViewController
{
  private delegate void SwipeDelegate(Vector3 input);

  private delegate void GestureDelegate(Vector3 input);

  private DetailShipPopUpController.SwipeDelegate swipeDelegate;

  /// <summary>
  /// Set from the parent's DockController in SettingView; when the press on the panel is released,
  /// it receives the camera position computed by the last drag.
  /// </summary>
  private DetailShipPopUpController.GestureDelegate gestureDelegate;

  public event System.Action OnOneMoreDelegate;

  private GameObject parent;

  private GameObject changePositionOverView;

  private UISprite spPosition;

  private GameObject buttonBar;

  private GameObject informationBar;

  private GameObject statusBar;

  private GameObject positionStatusBar;

  private GameObject interactivePanel;

  /// <summary>
  /// True while the fleet position overview is open; ChangePositionOverView reads it to toggle
  /// between opening and closing.
  /// </summary>
  private bool showOverView;

  /// <summary>
  /// Set by Show and cleared by Hide, so only the first drag after Show hides the bars.
  /// </summary>
  private bool isDetailView;

  /// <summary>
  /// True while a sell dialog is open; PanelDelegate ignores drags while it is set.
  /// </summary>
  private bool isPopup;

  private bool isDragged;

  private Vector3 inputDelta;

  private Vector3 cameraTargetPosition;

  private GameObject btnMain;

  private GameObject btnFirst;

  private GameObject btnSecond;

  private string labelText = string.Empty;

  /// <summary>
  /// Duration in seconds of every slide tween here; flyDelay delays only the button bar.
  /// </summary>
  private float flytime = 0.3f;

  private float flyDelay = 0.1f;

  public GameObject bottomMenuBar;

  /// <summary>
  /// Local positions captured in Awake; SettingView restores only their x so each Show slides in
  /// from the same x.
  /// </summary>
  private Vector3 initPosInformationBar;

  private Vector3 initPosStatusBar;

  /// <summary>
  /// The "tagPosition" sprite beside the ship on display, hidden with alpha 0 while the view shows
  /// that ship and restored by Back or by the next SettingView.
  /// </summary>
  private GameObject tag;

  void Awake()
  {
    // sprites, labels and buttons are inherited fields and are filled once here; later code
    // matches their entries by object name, and passing true includes inactive children.
    this.sprites = this.gameObject.GetComponentsInChildren<UISprite>(true);
    this.labels = this.gameObject.GetComponentsInChildren<UILabel>(true);

    // Each part is optional; a missing child leaves its field null, and the tween and Show code
    // checks that before animating.
    Transform transform = this.gameObject.transform.FindChild("DetailShip").FindChild("ButtonBar");
    if (transform)
    {
      this.buttonBar = transform.gameObject;
    }

    transform = this.gameObject.transform.FindChild("DetailShip").FindChild("InformationBar");
    if (transform)
    {
      this.informationBar = transform.gameObject;
      this.initPosInformationBar = transform.localPosition;
    }

    transform = this.gameObject.transform.FindChild("DetailShip").FindChild("StatusBar");
    if (transform)
    {
      this.initPosStatusBar = transform.localPosition;
      this.statusBar = transform.gameObject;
    }

    transform = this.gameObject.transform.FindChild("DetailShip").FindChild("PositionStatusBar");
    if (transform)
    {
      this.positionStatusBar = transform.gameObject;
    }

    transform = this.gameObject.transform.FindChild("DetailShip").FindChild("SpPosition");
    if (transform)
    {
      this.spPosition = transform.GetComponent<UISprite>();
    }

    // The overview starts inactive; BtnMain, BtnFirst and BtnSecond are expected under it whenever
    // it exists.
    if (this.gameObject.transform.FindChild("ChangePositionOverView") != null)
    {
      this.changePositionOverView = this.gameObject.transform.FindChild("ChangePositionOverView").gameObject;
    }

    if (this.changePositionOverView != null)
    {
      this.btnMain = this.changePositionOverView.transform.FindChild("BtnMain").gameObject;
      this.btnFirst = this.changePositionOverView.transform.FindChild("BtnFirst").gameObject;
      this.btnSecond = this.changePositionOverView.transform.FindChild("BtnSecond").gameObject;
      this.changePositionOverView.SetActive(false);
    }

    transform = this.gameObject.transform.FindChild("DockDetailPanel");
    if (transform)
    {
      this.interactivePanel = this.gameObject.transform.FindChild("DockDetailPanel").gameObject;
      // Press and drag on this panel drive the camera pan; it also holds a UIEventListener, so
      // Load subscribes it to ButtonDelegate as well.
      this.interactivePanel.GetComponent<UIEventListener>().onPress += PanelPress;
      this.interactivePanel.GetComponent<UIEventListener>().onDrag += PanelDelegate;
    }

    this.Load();
  }

  public void Load()
  {
    // Each call adds another ButtonDelegate subscription to every listener found, so a second call
    // would run each click handler twice.
    this.buttons = this.gameObject.GetComponentsInChildren<UIEventListener>(true);
    this.ButtonSetDelegate();
  }

  /// <summary>
  /// Used when the dock opens the view for a ship. It re-parents this view under target at local z
  /// -150 and takes closeDelegate and gestureDelegate from the target's DockController. It resets
  /// the bars, swaps which "tagPosition" sprite is hidden, then starts DataLoading and Show. The
  /// ship must carry a ShipDecorator, and the target must have a DockController.
  /// </summary>
  public void SettingView(GameObject target, GameObject ship)
  {
    if (this.informationBar.GetComponentInChildren<LevelProgressBar>())
    {
      this.informationBar.GetComponentInChildren<LevelProgressBar>()
        .Init(ship.GetComponentInChildren<ShipDecorator>().prop.ID, null, 27f);
    }

    this.parent = target;
    if (this.parent)
    {
      this.gameObject.transform.parent = this.parent.transform;
      this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -150.0f);

      this.closeDelegate = this.parent.GetComponent<DockController>().CloseDetailView;
      this.gestureDelegate = this.parent.GetComponent<DockController>().DetailShipGestureDelegate;
      print("ssssssssssssssss : " + this.gestureDelegate);
    }

    if (this.informationBar)
    {
      // Only x is reset, because Show and FlyOut tween only x; y and z keep what Awake found.
      Vector3 position = this.informationBar.transform.localPosition;
      position.x = this.initPosInformationBar.x;
      this.informationBar.transform.localPosition = position;
    }

    if (this.statusBar)
    {
      Vector3 position = this.statusBar.transform.localPosition;
      position.x = this.initPosStatusBar.x;
      this.statusBar.transform.localPosition = position;
    }

    this.currentShip = ship;
    UnityEngine.Debug.Log("current Ship name : " + this.currentShip.name);
    UnityEngine.Debug.Log(this.currentShip.GetComponent<ShipDecorator>().prop.ID);
    this.property = this.currentShip.GetComponent<ShipDecorator>().prop;
    UnityEngine.Debug.Log("SettingView current name" + this.property.Name);

    // Restores the tag hidden for the previous ship before hiding the one next to the new ship, so
    // at most one tag is hidden at a time.
    if (this.tag != null)
    {
      this.tag.GetComponent<UISprite>().alpha = 1;

      if (ship.transform.parent.Find("tagPosition") != null)
      {
        this.tag = ship.transform.parent.Find("tagPosition").gameObject;
        this.tag.GetComponent<UISprite>().alpha = 0;
      }
    }
    else
    {
      if (ship.transform.parent != null && ship.transform.parent.Find("tagPosition") != null)
      {
        this.tag = ship.transform.parent.Find("tagPosition").gameObject;
        this.tag.GetComponent<UISprite>().alpha = 0;
      }
    }

    StartCoroutine(this.DataLoading());
    this.Show();
  }

  /// <summary>
  /// Binds a ship whose GameObject name is its numeric ID; long.Parse throws on a non-numeric name.
  /// Parent and delegates stay as a previous call left them.
  /// </summary>
  public void SettingView(GameObject ship)
  {
    this.currentShip = ship;
    this.property = Player.GetPlayer().FindShipProperty(long.Parse(ship.name));

    this.informationBar.GetComponentInChildren<LevelProgressBar>().Init(this.property.ID, null, 11f);

    StartCoroutine(this.DataLoading());

    this.Show();
  }

  /// <summary>
  /// 정보 등록하는 곳
  /// </summary>
  /// <returns></returns>
  private IEnumerator DataLoading()
  {
    // A zero-second wait still resumes on a later frame, so Show, called right after
    // StartCoroutine, starts its slide before labels and sprites are filled.
    yield return new WaitForSeconds(0.0f);

    this.SettingLabels();
    this.SettingSprites();
    this.SettingPositionPanel();
  }

  /// <summary>
  /// Buttons are told apart by the name of the clicked object's parent. The "1_1" sound plays for
  /// every click, and some cases play a second sound. BtnConfirm behaves like BtnOneMore, and a
  /// name with no case does nothing beyond the first sound.
  /// </summary>
  private void ButtonDelegate(GameObject obj)
  {
    SoundManager.PlayUISfx("1_1");

    switch (obj.transform.parent.name)
    {
      case "BtnOneMore":
        SoundManager.PlayUISfx("1_1");
        this.OneMore();

        UnityEngine.Debug.Log("BtnOneMore");
        break;

      case "BtnConfirm":
        SoundManager.PlayUISfx("1_1");
        this.OneMore();

        UnityEngine.Debug.Log("BtnOneMore");

        break;
      case "BtnPosition":
        SoundManager.PlayUISfx("8_5");
        this.ChangePositionOverView();
        UnityEngine.Debug.Log("BtnPosition");

        // Shows the position tutorial overlay and an arrow at fixed screen coordinates each time
        // the position button is pressed.
        FTEManager.ShowFTE("DockPosition", "FTEDockPosition", null, 310, 250, true);
        FTEManager.ShowFTEArrow(new Vector3(155f, 110f, 0), new Vector3(0, 0f, -90f));

        break;
      case "BtnSell":
        SoundManager.PlayUISfx("1_1");

        UnityEngine.Debug.Log("BtnSell");
        this.Sell();
        break;
      case "BtnMain":
        SoundManager.PlayUISfx("8_6");

        this.ChangePosition(Player.FleetPosition.Main);
        UnityEngine.Debug.Log("BtnMain");
        break;
      case "BtnFirst":
        SoundManager.PlayUISfx("8_7");

        this.ChangePosition(Player.FleetPosition.AssistantFirst);
        UnityEngine.Debug.Log("BtnFirst");
        break;
      case "BtnSecond":
        SoundManager.PlayUISfx("8_7");

        this.ChangePosition(Player.FleetPosition.AssistantSecond);
        UnityEngine.Debug.Log("BtnSecond");
        break;
      case "BtnRevival":
        UnityEngine.Debug.Log("BtnRevial");
        break;
    }
  }

  private void ButtonSetDelegate()
  {
    foreach (UIEventListener b in this.buttons)
    {
      b.onClick += this.ButtonDelegate;
    }
  }

  private void CreateShadowLabels()
  {
  }

  /// <summary>
  /// 초기값
  /// </summary>
  private void SettingLabels()
  {
    // Reads the ship fresh from Player by ID rather than using the cached property, so the labels
    // reflect the stored ship.
    ShipProperty _prop = Player.GetShip(this.property.ID);

    foreach (UILabel child in this.labels)
    {
      switch (child.name)
      {
        case "LbName":
          child.color = GameData.GetShipRankColor(_prop.Grade);
          child.text = _prop.Name.ToString();
          break;
        case "LbLevel":
          child.text = _prop.Level.ToString();
          break;
        case "LbRechargeTime":
          child.text = "5 : 00";
          break;
        case "LbHp":
          child.text = _prop.MaxHP.ToString();
          if (_prop.HPPlus > 0)
          {
            // NGUI colour markup makes the bonus green; for example MaxHP 500 with HPPlus 20 shows
            // "500[00ff00](+20)".
            child.text += "[00ff00](+" + _prop.HPPlus.ToString() + ")";
          }

          break;
        case "LbHpPlus":
          if (_prop.HPPlus > 0)
          {
            child.text = "(+" + _prop.HPPlus.ToString() + ")";
          }
          else
          {
            child.text = string.Empty;
          }

          break;
        case "LbAp":
          child.text = _prop.AP.ToString();
          if (_prop.APPlus > 0)
          {
            child.text += "[00ff00](+" + _prop.APPlus.ToString() + ")";
          }

          break;
        case "LbApPlus":
          if (_prop.APPlus > 0)
          {
            child.text = "(+" + _prop.APPlus.ToString() + ")";
          }
          else
          {
            child.text = string.Empty;
          }

          break;
        case "LbDp":
          child.text = _prop.DP.ToString();
          if (_prop.DPPlus > 0)
          {
            child.text += "[00ff00](+" + _prop.DPPlus.ToString() + ")";
          }

          break;
        case "LbDpPlus":
          if (_prop.DPPlus > 0)
          {
            child.text = "(+" + _prop.DPPlus.ToString() + ")";
          }
          else
          {
            child.text = string.Empty;
          }

          break;
        case "LbEquipmentTitle1":
          child.text = L.SkillName(_prop.Skill1ID);
          break;
        case "LbEquipmentDesc1":
          child.text = L.SkillDesc(_prop.Skill1ID);
          break;
        case "LbEquipmentTitle2":
          child.text = L.SkillName(_prop.Skill2ID);
          break;
        case "LbEquipmentDesc2":
          child.text = L.SkillDesc(_prop.Skill2ID);
          break;
        case "LbKills":
          child.text = "Kill:" + _prop.Kills.ToString();
          break;
        case "PositionText":
          // Hidden unless the ship is found in the fleet. Index 0 is the leader, and any other
          // index i uses the key "LbAssistPositionTag" followed by i. For example, a ship at index
          // 2 gets "LbAssistPositionTag2" with y -254, while the leader gets y -256.
          child.gameObject.SetActive(false);
          List<long> list = Player.GetPlayer().Fleet();
          for (int i = 0; i < list.Count; i++)
          {
            if (list[i] > 0 && this.property.ID == list[i])
            {
              if (i == 0)
              {
                child.gameObject.GetComponent<UILocalize>().key = "LbLeaderPositionTag";
                child.gameObject.GetComponent<UILocalize>().Localize();
                Vector3 position = child.gameObject.transform.localPosition;
                position.y = -256;
                child.gameObject.transform.localPosition = position;
              }
              else
              {
                child.gameObject.GetComponent<UILocalize>().key = "LbAssistPositionTag" + i.ToString();
                child.gameObject.GetComponent<UILocalize>().Localize();
                Vector3 position = child.gameObject.transform.localPosition;
                position.y = -254;
                child.gameObject.transform.localPosition = position;
              }

              child.gameObject.SetActive(true);
            }
          }

          break;
      }
    }
  }

  private void SettingSprites()
  {
    foreach (UISprite child in this.sprites)
    {
      switch (child.name)
      {
        case "SpRank":
          SettingRankImage(child);
          break;
        case "SpRankTag":
          SettingRankTagImage(child);
          break;
        case "ShipIcon":
          SettingThumnailImage(child);
          break;
        case "PositionImage":
          // Replaces the spPosition found in Awake; ChangePosition uses this sprite's parent to
          // find the PositionTextBg and PositionText siblings.
          this.spPosition = child;
          SettingPositionTagImage(child);
          break;
        case "PositionTextBg":
          // Uses the same fleet index rule as PositionText: frame_position_001 for index 0 and
          // frame_position_002 for any assistant slot.
          List<long> list = Player.GetPlayer().Fleet();
          child.gameObject.SetActive(false);
          for (int i = 0; i < list.Count; i++)
          {
            if (list[i] > 0 && this.property.ID == list[i])
            {
              if (i == 0)
              {
                child.spriteName = "frame_position_001";
              }
              else
              {
                child.spriteName = "frame_position_002";
              }

              child.gameObject.SetActive(true);
            }
          }

          break;
      }
    }

    SettingEquipmentSkillImage(this.gameObject, this.property);
  }

  /// <summary>
  /// Fills the comparison panel shown by the position overview. Each fleet slot gets its rank, icon
  /// and level, and the displayed ship's AP, HP and DP totals are compared against that slot
  /// through TextBinding. Fleet() must hold at least three entries, and each must resolve through
  /// Player.GetShip.
  /// </summary>
  private void SettingPositionPanel()
  {
    if (this.positionStatusBar == null)
    {
      return;
    }

    UISprite[] spriteList = this.positionStatusBar.GetComponentsInChildren<UISprite>(true);
    UILabel[] labelList = this.positionStatusBar.GetComponentsInChildren<UILabel>(true);

    List<long> fleet = Player.GetPlayer().Fleet();

    ShipProperty mainShip = Player.GetShip(fleet[0]);
    ShipProperty assistFirstShip = Player.GetShip(fleet[1]);
    ShipProperty assistSecondShip = Player.GetShip(fleet[2]);

    for (int i = 0; i < spriteList.Length; i++)
    {
      switch (spriteList[i].name)
      {
        case "SpLevelMain":
          spriteList[i].spriteName = mainShip.GetRankSpriteName();
          break;
        case "SpLevelAsst1":
          spriteList[i].spriteName = assistFirstShip.GetRankSpriteName();
          break;
        case "SpLevelAsst2":
          spriteList[i].spriteName = assistSecondShip.GetRankSpriteName();
          break;
        case "SpThumbnailMain":
          spriteList[i].spriteName = mainShip.GetIconName();
          break;
        case "SpThumbnailAsst1":
          spriteList[i].spriteName = assistFirstShip.GetIconName();
          break;
        case "SpThumbnailAsst2":
          spriteList[i].spriteName = assistSecondShip.GetIconName();
          break;
      }
    }

    for (int i = 0; i < labelList.Length; i++)
    {
      switch (labelList[i].name)
      {
        case "LbLevelMain":
          labelList[i].text = mainShip.Level.ToString();
          break;
        case "LbLevelAsst1":
          labelList[i].text = assistFirstShip.Level.ToString();
          break;
        case "LbLevelAsst2":
          labelList[i].text = assistSecondShip.Level.ToString();
          break;
        case "LbAPMain":
          this.TextBinding(labelList[i], this.property.APTotal, mainShip.APTotal);
          break;
        case "LbAPAsst1":
          this.TextBinding(labelList[i], this.property.APTotal, assistFirstShip.APTotal);
          break;
        case "LbAPAsst2":
          this.TextBinding(labelList[i], this.property.APTotal, assistSecondShip.APTotal);
          break;
        case "LbHPMain":
          this.TextBinding(labelList[i], this.property.MaxHPTotal, mainShip.MaxHPTotal);
          break;
        case "LbHPAsst1":
          this.TextBinding(labelList[i], this.property.MaxHPTotal, assistFirstShip.MaxHPTotal);
          break;
        case "LbHPAsst2":
          this.TextBinding(labelList[i], this.property.MaxHPTotal, assistSecondShip.MaxHPTotal);
          break;
        case "LbDPMain":
          this.TextBinding(labelList[i], this.property.DPTotal, mainShip.DPTotal);
          break;
        case "LbDPAsst1":
          this.TextBinding(labelList[i], this.property.DPTotal, assistFirstShip.DPTotal);
          break;
        case "LbDPAsst2":
          this.TextBinding(labelList[i], this.property.DPTotal, assistSecondShip.DPTotal);
          break;
      }
    }
  }

  /// <summary>
  /// Shows how much shipValue differs from currentValue. For 120 against 100 it shows green "+20",
  /// for 80 against 100 red "-20", and for equal values a white "-".
  /// </summary>
  private void TextBinding(UILabel label, int shipValue, int currentValue)
  {
    if (shipValue > currentValue)
    {
      label.color = Color.green;
      label.text = "+" + (shipValue - currentValue);
    }
    else
    {
      if (shipValue < currentValue)
      {
        label.color = Color.red;
        label.text = "-" + (currentValue - shipValue);
      }
      else
      {
        label.color = Color.white;
        label.text = "-";
      }
    }
  }

  /// <summary>
  /// Static so other code can apply skill icons to any object that has a DetailShip/StatusBar
  /// child. Skill IDs are used directly as sprite names, and a null ID leaves the sprite unchanged.
  /// </summary>
  public static void SettingEquipmentSkillImage(GameObject dockDetailObject, ShipProperty shipProperty)
  {
    // statusBar
    Transform t = dockDetailObject.transform.FindChild("DetailShip").FindChild("StatusBar");
    UISprite[] sprites = t.GetComponentsInChildren<UISprite>(true);

    for (int i = 0; i < sprites.Length; i++)
    {
      switch (sprites[i].name)
      {
        case "SkillIcon1":
          if (shipProperty.Skill1ID != null)
          {
            sprites[i].spriteName = shipProperty.Skill1ID;
          }

          break;
        case "SkillIcon2":
          if (shipProperty.Skill2ID != null)
          {
            sprites[i].spriteName = shipProperty.Skill2ID;
          }

          break;
      }
    }
  }

  /// <summary>
  /// 화면을 보여줍니다.
  /// </summary>
  public void Show()
  {
    // Slides the info, status and panel parts to local x 0 over flytime. The button bar follows
    // after flyDelay. bottomMenuBar must be assigned.
    SoundManager.PlayUISfx("8_4");
    UnityEngine.Debug.Log("detailView Show");
    this.isDetailView = true;

    if (this.informationBar != null)
    {
      iTween.MoveTo(
        this.informationBar,
        iTween.Hash("x", 0, "isLocal", true, "time", this.flytime));
    }

    if (this.statusBar != null)
    {
      iTween.MoveTo(
        this.statusBar,
        iTween.Hash("x", 0, "isLocal", true, "time", this.flytime));
    }

    if (this.buttonBar != null)
    {
      iTween.MoveTo(
        this.buttonBar,
        iTween.Hash("x", 0, "isLocal", true, "delay", this.flyDelay, "time", this.flytime));
    }

    if (this.interactivePanel != null)
    {
      iTween.MoveTo(
        this.interactivePanel.gameObject,
        iTween.Hash("x", 0, "isLocal", true, "time", this.flytime));
    }

    this.bottomMenuBar.SetActive(true);
  }

  /// <summary>
  /// 화면에서 보이지 않도록 합니다.
  /// </summary>
  private void Hide()
  {
    UnityEngine.Debug.Log("detailView Hide");
    this.FlyOut(false);

    this.AllCloseStatusBarWithPositionOverView();
    this.isDetailView = false;
  }

  /// <summary>
  /// 뒤로 버튼을 누르면 다른 곳으로 이동시킨다.
  /// </summary>
  public void Back()
  {
    UnityEngine.Debug.Log("detailView Back");
    this.FlyOut(true);

    if (this.tag != null)
    {
      this.tag.GetComponent<UISprite>().alpha = 1;
    }

    this.AllCloseStatusBarWithPositionOverView();

    this.tag = null;
    this.bottomMenuBar.SetActive(false);
  }

  /// <summary>
  /// Flies everything out with dispose like Back, but keeps the tag hidden and the bottom menu
  /// active.
  /// </summary>
  public void OneMore()
  {
    this.FlyOut(true);
    this.AllCloseStatusBarWithPositionOverView();
  }

  /// <summary>
  /// Sends the info bar right to 960 and the status bar and panel left to -960 and -640. With
  /// isDestroy, the button bar waits flyDelay and then moves to 640 over flytime + 0.2 (0.5 s).
  /// When that finishes, iTween sends "Dispose" to this object.
  /// </summary>
  private void FlyOut(bool isDestroy)
  {
    if (this.informationBar != null)
    {
      iTween.MoveTo(
        this.informationBar,
        iTween.Hash("x", 960, "isLocal", true, "time", this.flytime));
    }

    if (this.statusBar != null)
    {
      iTween.MoveTo(
        this.statusBar,
        iTween.Hash("x", -960, "isLocal", true, "time", this.flytime));
    }

    if (this.interactivePanel != null)
    {
      iTween.MoveTo(
        this.interactivePanel.gameObject,
        iTween.Hash("x", -640, "isLocal", true, "time", this.flytime));
    }

    if (isDestroy && this.buttonBar != null)
    {
      iTween.MoveTo(
        this.buttonBar,
        iTween.Hash(
          "x",
          640,
          "isLocal",
          true,
          "delay",
          this.flyDelay,
          "time",
          this.flytime + 0.2f,
          "oncompletetarget",
          this.gameObject,
          "oncomplete",
          "Dispose"));
    }
  }

  private void ChangePositionOverView()
  {
    if (this.changePositionOverView == null)
    {
      return;
    }

    // BtnPosition toggles the overview; the flag decides whether this press opens or closes it.
    if (this.showOverView == false)
    {
      this.ShowChangePositionOverView();
    }
    else
    {
      this.CloseChangePositionOverView();
    }
  }

  /// <summary>
  /// Swaps the status bar out for the fleet comparison bar. It fans the three slot buttons out from
  /// their collapsed spot: main up to y 400, first to (-104, 242), second to (120, 242).
  /// </summary>
  private void ShowChangePositionOverView()
  {
    this.changePositionOverView.SetActive(true);

    if (this.statusBar != null)
    {
      iTween.MoveTo(
        this.statusBar,
        iTween.Hash("islocal", true, "x", -960, "time", this.flytime));
    }

    if (this.positionStatusBar != null)
    {
      iTween.MoveTo(
        this.positionStatusBar,
        iTween.Hash("islocal", true, "x", 0, "time", this.flytime));
    }

    if (this.btnMain != null)
    {
      iTween.MoveTo(this.btnMain, iTween.Hash("isLocal", true, "y", 400, "time", this.flytime));
    }

    if (this.btnFirst != null)
    {
      iTween.MoveTo(
        this.btnFirst,
        iTween.Hash("isLocal", true, "x", -104, "y", 242, "time", this.flytime));
    }

    if (this.btnSecond != null)
    {
      iTween.MoveTo(
        this.btnSecond,
        iTween.Hash("isLocal", true, "x", 120, "y", 242, "time", this.flytime));
    }

    this.showOverView = true;
  }

  private void OncompleteShowChangePositionOverView()
  {
  }

  /// <summary>
  /// Reverses ShowChangePositionOverView: the status bar returns to x 0, the comparison bar goes to
  /// -650, and all three buttons collapse to (0, -80).
  /// </summary>
  private void CloseChangePositionOverView()
  {
    this.changePositionOverView.SetActive(false);

    if (this.statusBar != null)
    {
      iTween.MoveTo(
        this.statusBar,
        iTween.Hash("islocal", true, "x", 0, "time", this.flytime));
    }

    if (this.positionStatusBar != null)
    {
      iTween.MoveTo(
        this.positionStatusBar,
        iTween.Hash("islocal", true, "x", -650, "time", this.flytime));
    }

    if (this.btnMain != null)
    {
      iTween.MoveTo(
        this.btnMain,
        iTween.Hash("isLocal", true, "y", -80, "time", this.flytime));
    }

    if (this.btnFirst != null)
    {
      iTween.MoveTo(
        this.btnFirst,
        iTween.Hash("isLocal", true, "x", 0, "y", -80, "time", this.flytime));
    }

    if (this.btnSecond != null)
    {
      iTween.MoveTo(
        this.btnSecond,
        iTween.Hash("isLocal", true, "x", 0, "y", -80, "time", this.flytime));
    }

    this.showOverView = false;
  }

  /// <summary>
  /// Unlike CloseChangePositionOverView, it also sends the status bar off to -950 instead of
  /// bringing it back. Used when the whole view leaves. It calls SetActive on
  /// changePositionOverView without a null check, so that child must exist.
  /// </summary>
  private void AllCloseStatusBarWithPositionOverView()
  {
    this.changePositionOverView.SetActive(false);

    if (this.statusBar != null)
    {
      iTween.MoveTo(
        this.statusBar,
        iTween.Hash("islocal", true, "x", -950, "time", this.flytime));
    }

    if (this.positionStatusBar != null)
    {
      iTween.MoveTo(
        this.positionStatusBar,
        iTween.Hash("islocal", true, "x", -650, "time", this.flytime));
    }

    if (this.btnMain != null)
    {
      iTween.MoveTo(
        this.btnMain,
        iTween.Hash("isLocal", true, "y", -80, "time", this.flytime));
    }

    if (this.btnFirst != null)
    {
      iTween.MoveTo(
        this.btnFirst,
        iTween.Hash("isLocal", true, "x", 0, "y", -80, "time", this.flytime));
    }

    if (this.btnSecond != null)
    {
      iTween.MoveTo(
        this.btnSecond,
        iTween.Hash("isLocal", true, "x", 0, "y", -80, "time", this.flytime));
    }

    this.showOverView = false;
  }

  private void OncompleteCloseChangePositionOverView()
  {
    iTween.MoveTo(
      this.changePositionOverView,
      iTween.Hash("isLocal", true, "y", -580, "time", this.flytime));
  }

  /// <summary>
  /// Order matters here. The fleet is updated first so that Fleet() already reflects the move when
  /// the tag image and the position text and background are rebuilt. Then the dock refreshes ship
  /// positions, the comparison panel is rebuilt against the new fleet, and the overview closes. It
  /// needs parent, so SettingView(target, ship) must have run.
  /// </summary>
  private void ChangePosition(Player.FleetPosition type)
  {
    UnityEngine.Debug.Log(this.spPosition);

    Player.GetPlayer().SetFleetPosition(this.currentShip.GetComponent<ShipDecorator>().prop.ID, type);

    SettingPositionTagImage(this.spPosition);

    List<long> list = Player.GetPlayer().Fleet();

    GameObject goBg = this.spPosition.transform.parent.FindChild("PositionTextBg").gameObject;
    GameObject goText = this.spPosition.transform.parent.FindChild("PositionText").gameObject;

    goBg.SetActive(false);
    goText.SetActive(false);

    // Both markers are hidden first and shown again only if the ship still appears in the fleet,
    // using the same index rule as SettingLabels.
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i] > 0 && this.property.ID == list[i])
      {
        if (i == 0)
        {
          goBg.GetComponent<UISprite>().spriteName = "frame_position_001";
          goText.gameObject.GetComponent<UILocalize>().key = "LbLeaderPositionTag";
          goText.gameObject.GetComponent<UILocalize>().Localize();
        }
        else
        {
          goBg.GetComponent<UISprite>().spriteName = "frame_position_002";
          goText.gameObject.GetComponent<UILocalize>().key = "LbAssistPositionTag" + i.ToString();
          goText.gameObject.GetComponent<UILocalize>().Localize();
        }

        goText.SetActive(true);
        goBg.SetActive(true);
      }
    }

    this.parent.GetComponent<DockController>().UpdateShipPosition();
    this.SettingPositionPanel();
    this.CloseChangePositionOverView();
  }

  /// <summary>
  /// A press arms dragging. A release forwards the last camera position computed by
  /// MoveCameraWithGesture only if one was set, meaning the position is not Vector3.zero.
  /// </summary>
  private void PanelPress(GameObject obj, bool isPress)
  {
    if (isPress)
    {
      this.isDragged = true;
    }
    else
    {
      if (this.cameraTargetPosition != Vector3.zero)
      {
        UnityEngine.Debug.Log("targetPosition : " + this.cameraTargetPosition);
        this.gestureDelegate(this.cameraTargetPosition);
      }
    }
  }

  /// <summary>
  /// Drags are ignored while a sell dialog is open or when no gesture handler was set. The Vector2
  /// delta becomes a Vector3 with z 0.
  /// </summary>
  private void PanelDelegate(GameObject obj, Vector2 deleta)
  {
    if (this.isPopup == true)
    {
      return;
    }

    if (this.gestureDelegate == null)
    {
      return;
    }

    if (this.isDragged == true)
    {
      this.MoveCameraWithGesture(deleta);
    }
  }

  /// <summary>
  /// The first drag after Show hides the detail bars. The drag delta is scaled by screen size and
  /// divided by fixed factors (80 vertically, 140 horizontally), then mixed through the sine and
  /// cosine of a fixed angle. The first sum moves the camera's x and the second its z, while y is
  /// untouched. A zero delta leaves the camera where it is.
  /// </summary>
  private void MoveCameraWithGesture(Vector3 input)
  {
    if (this.isDetailView == true)
    {
      this.Hide();
    }

    this.cameraTargetPosition = Camera.mainCamera.transform.position;

    float _angle = 131.3081f;

    float height = GameConfig.ConvertValueBySceenHeight(input.y) / -80 * Mathf.Cos(_angle) +
                   GameConfig.ConvertValueBySceenWidth(input.x) / -140 * Mathf.Sin(_angle);

    float width = GameConfig.ConvertValueBySceenWidth(input.x) / 140 * Mathf.Cos(_angle) +
                  GameConfig.ConvertValueBySceenHeight(input.y) / -80 * Mathf.Sin(_angle);

    this.cameraTargetPosition.x += height;
    this.cameraTargetPosition.z += width;

    Camera.mainCamera.transform.position = this.cameraTargetPosition;
  }

  /// <summary>
  /// 해체 버튼
  /// </summary>
  void Sell()
  {
    this.isPopup = true;
    this.DisableButtons();

    if (Player.GetPlayer().IsFleet(this.property.ID) == true)
    {
      NotifyPopup.Show(this.transform.parent.gameObject, L.Popup("mydock", "alert", "fleetsell"), NotifyPopup.eDialogStyle.NOTIFY_OK, CancelSell, 330);
    }
    else
    {
      NotifyPopup.Show(this.transform.parent.gameObject, L.Replace(L.T("popup.mydock.sell"), this.property.Name, this.property.GP.ToString()), NotifyPopup.eDialogStyle.NOTIFY_YESNO, OkSell, 330);
    }
  }

  void OkSell(bool bflag)
  {
      if (bflag == true)
      {
          // The server result goes to DeletedShip; the view stays locked until then.
          NetworkManager.CallWithLoadingProgress<bool>(this.DeletedShip, "MydockService.sellShip", this.property.ID);
      }
      else
      {
          this.CancelSell(false);
      }
  }

  void CancelSell(bool bflag)
  {
    this.isPopup = false;
    this.EnableButtons();
    UnityEngine.Debug.Log("Cancel");
  }

  /// <summary>
  /// On success, the GP is credited, the ship is removed from Player and from the dock list, and
  /// the view unlocks and closes through closeDelegate. On failure, the game returns to the login
  /// state and loads the "Intro" scene without unlocking.
  /// </summary>
  void DeletedShip(bool success)
  {
    if (success)
    {
      // Delete player's ship
      Player.GetPlayer().AddGP(this.property.GP);
      Player.RemoveShip(this.property.ID);

      this.parent.GetComponent<DockController>().RemoveAt(this.property.ID);
      this.isPopup = false;

      this.EnableButtons();
      this.closeDelegate();
    }
    else
    {
        GameData.state = GameState.LOGIN;
        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
    }

    UnityEngine.Debug.Log("DeletedShip : " + success);
  }

  /// <summary>
  /// Every listener's object must carry a BoxCollider, since the result of GetComponent is used
  /// without a check; this includes the drag panel.
  /// </summary>
  void DisableButtons()
  {
    foreach (UIEventListener ev in this.buttons)
    {
      ev.gameObject.GetComponent<BoxCollider>().enabled = false;
    }
  }

  void EnableButtons()
  {
    foreach (UIEventListener ev in this.buttons)
    {
      ev.gameObject.GetComponent<BoxCollider>().enabled = true;
    }
  }

  /// <summary>
  /// Target of the "oncomplete" message sent when FlyOut's button bar tween ends with isDestroy
  /// set.
  /// </summary>
  void Dispose()
  {
  }
}
