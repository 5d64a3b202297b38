/*
 * Runs a queued conversation: AddNPC appends speaker, text and side, the first Play call starts
 * it, and each tap on a screen-wide button advances one line. Every new entry flies its speaker's
 * portrait in from offscreen and dims the previous speaker. Text containing '|' is shown one part
 * per tap. Portraits are instantiated once per name and cached. After the last line, Play fires
 * OnEnd and destroys the portraits, the dialogue box, the button and this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPC : MonoBehaviour
{
    private UnityEngine.GameObject dialogue;
    private Dictionary<NPC_NAME, GameObject> cache;
    private int playIndex = 0;
    private List<string> lines;
    private List<NPC_NAME> npcNames;
    private List<bool> npcPosition;
    private EZGUIButton button;
    private GameObject fullScreenBtn;
    private GameObject prevNPC;
    private bool isTweening;
    private bool started;
    private string[] subLines;
    private int subLineIndex = -1;

    /// <summary>
    /// Defaults to a no-op so Clear can call it without a null check.
    /// </summary>
    public ValueChangedDelegate OnEnd = (str, obj) => { };

    public static NPC Create()
    {
        var obj = new GameObject("NPC");
        return obj.AddComponent<NPC>();
    }

	void Awake()
    {
        npcNames = new List<NPC_NAME>();
        npcPosition = new List<bool>();
        lines = new List<string>();

        fullScreenBtn = new GameObject("btnNPC");
        var boxCollider = fullScreenBtn.AddComponent<BoxCollider>();
        // A 1000 by 1000 collider, so taps over a wide area hit the button.
        boxCollider.size = new Vector3(1000, 1000, 0);
        fullScreenBtn.name = "btnNPC";
        fullScreenBtn.layer = LayerMask.NameToLayer("GUI");
        button = fullScreenBtn.AddComponent<EZGUIButton>();
        button.AddInputDelegate( this.GUIDelegate );
        cache = new Dictionary<NPC_NAME, GameObject>();

        InitDialogue();
    }

    bool IsTweening()
    {
        return isTweening;
    }

    void GUIDelegate(ref POINTER_INFO ptr)
    {
        //Ignore all events that aren't targeted at a GUIButton
        if(!(ptr.targetObj is EZGUIButton )) return;
        
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                // Taps are ignored until Play has run once, and while a portrait is still moving.
                if (ptr.targetObj.name == "btnNPC" && started && !IsTweening())
                {
                    Play();
                }
                break;
            case POINTER_INFO.INPUT_EVENT.PRESS:
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                break;
            case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
                break;
        }
    }

    public GameObject GetNPC(NPC_NAME npcName)
    {
        if (cache.ContainsKey(npcName))
        {
            return cache[npcName];
        }

        GameObject temp = null;
        // Names other than these four cache and return null.
        switch (npcName)
        {
            case NPC_NAME.MARCO:
                temp = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.GUI, "NPC_Marco");
                break;
            case NPC_NAME.RAMON:
                temp = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.GUI, "NPC_Ramon");
                break;
            case NPC_NAME.VALENCIA:
                temp = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.GUI, "NPC_Valencia");
                break;
            case NPC_NAME.LINA:
                temp = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.GUI, "NPC_Lina");
                break;
        }

        cache.Add(npcName, temp);
        return temp;
    }

    public void AddNPC(NPC_NAME npc, string text, bool left = false)
    {
        npcNames.Add(npc);
        lines.Add(text);
        // The three lists stay index-aligned, and playIndex reads all of them.
        npcPosition.Add(left);
    }

    void FlyFrom(GameObject obj, Vector3 dest, bool fromLeft)
    {
        if (prevNPC)
        {
            foreach (var sprite in prevNPC.GetComponentsInChildren<Sprite>())
            {
                sprite.SetColor(new Color32(50, 50, 50, 255));
            }
        }
        
        foreach (var sprite in obj.GetComponentsInChildren<Sprite>())
        {
            sprite.SetColor(Color.white);
        }

        if (fromLeft)
        {
            // Starts 1000 units off to the chosen side; left entries are turned 180 degrees around
            // y.
            obj.transform.position = Vector3.left * 1000 + Vector3.back * 99;
            obj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            obj.transform.position = Vector3.right * 1000 + Vector3.back * 99;
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        // z drops by one per entry, with the dialogue box and button one unit below the portrait,
        // so each step stacks on the earlier ones.
        dest.z = -99 - playIndex;

        float duration = 0.3f;
        iTween.MoveTo(obj, iTween.Hash("position", dest, "time", duration));
        isTweening = true;
        // Taps stay blocked for 0.4 s, 0.1 s longer than the tween.
        StartCoroutine(TweenFin(duration + 0.1f));

        dialogue.transform.position = new Vector3(0, -300, -100 - playIndex);
        fullScreenBtn.transform.position = new Vector3(0, 0, -100 - playIndex);
    }

    private IEnumerator TweenFin(float time)
    {
        yield return new WaitForSeconds(time);
        isTweening = false;
    }

    public void Play()
    {
        started = true;
        if (IsEnd())
        {
            Clear();
            return;
        }

        // -1 means a fresh entry; otherwise parts of the current entry are still being shown.
        if (subLineIndex < 0)
        {
            var npc = GetNPC(npcNames[playIndex]);
            FlyFrom(npc, Vector3.zero, npcPosition[playIndex]);
            if (lines[playIndex].Contains("|"))
            {
                subLines = lines[playIndex].Split('|');
                // Example: "A|B" shows A on this call and B on the next, and only then does
                // playIndex advance.
                subLineIndex = 0;
            }
            else
            {
                dialogue.GetComponentInChildren<SpriteText>().Text = lines[playIndex];
                prevNPC = npc;
                // Single-part lines advance at once.
                playIndex++;
            }
        }
        if (subLineIndex >= 0)
        {
            dialogue.GetComponentInChildren<SpriteText>().Text = subLines[subLineIndex];
            subLineIndex++;
            
            if(subLineIndex >= subLines.Length)
            {
                subLineIndex = -1;
                playIndex++;
            }
        }
    }

    public bool IsEnd()
    {
        // With nothing queued, the first Play goes straight to Clear.
        return playIndex >= npcNames.Count;
    }

    public void Clear()
    {
        OnEnd("end", null);
        // Replaced right after firing so it runs once.
        OnEnd = (str, obj) => { };

        foreach (var npc in cache.Values)
        {
            Destroy(npc);
        }
        Destroy(dialogue);
        Destroy(fullScreenBtn);
        Destroy(gameObject);
    }

    void InitDialogue()
    {
        if (dialogue == null)
        {
            // The prefab is chosen by language code and parked 1000 units below until the first
            // line moves it.
            dialogue = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.GUI, "NPCDialogue_" + L.GetLanguageCode());
            dialogue.transform.position = Vector3.down * 1000;
        }
    }
}
