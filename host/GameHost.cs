// Drives the stand-in engine: starts the game and turns typed commands into frames, touches,
// drags and key presses, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameHost
{
    public static GameHost Start(string scene = null)
    {
        Engine.Reset();
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Reload();
        UnityEngine.Random.InitState(1);
        GameManager.tmpSceneName = null;
        Scenes.Register();
        Engine.LoadFirstScene(scene);
        return new GameHost();
    }

    public void Execute(string line)
    {
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); break;
            case "tap": Tap(words[1]); break;
            case "drag": Drag(words[1], int.Parse(words[2]), Number(words[3]), Number(words[4])); break;
            case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); Engine.Step(); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine($"unknown command: {words[0]}"); break;
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Touches the button named name, as a finger would: hidden or untouchable ones refuse.</summary>
    public bool Tap(string name)
    {
        var button = Engine.AllObjects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy)
            ?? Engine.AllObjects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        string refusal = button == null ? "there is no button" : Blocked() ? "it is blocked" : !Visible(button.gameObject) ? "it is hidden"
            : button.GetComponent<Image>() is Image image && !image.raycastTarget ? "it takes no touches"
            : !button.interactable ? "it is not interactable" : null;
        if (refusal != null)
        {
            Console.WriteLine($"tap {name}: {refusal}");
            return false;
        }
        button.onClick.Invoke();
        Engine.Step();
        return true;
    }

    /// <summary>The touch lock: a full-screen image that takes every touch while it is shown.</summary>
    static bool Blocked() => GameControllUIPanel.GetInstance is GameControllUIPanel ui && ui.TouchLockPanel.activeInHierarchy && ui.TouchLockPanel.GetComponent<Image>().raycastTarget;

    /// <summary>
    /// Drags card `index` of a slot onto the field point (x, 0, z): the finger goes down on the
    /// card, moves, and is released below the point by GameManager.dragUpPosition.
    /// </summary>
    public bool Drag(string slot, int index, float x, float z)
    {
        if (Blocked())
        {
            Console.WriteLine("drag: it is blocked");
            return false;
        }
        var slots = GameControllUIPanel.GetInstance.unitCardSlots;
        var cardSlot = slots[(int)Enum.Parse<CardCategory>(slot)];
        if (index >= cardSlot.haveCardStack.Count)
        {
            Console.WriteLine($"drag: the {slot} slot holds no card {index}");
            return false;
        }
        var card = cardSlot.haveCardStack[index];
        var release = (Vector2)Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)) - GameManager.GetInstance.dragUpPosition;
        var onCard = new PointerEventData(null) { position = new Vector2(card.myTrf.position.x, card.myTrf.position.y) };
        onCard.pointerCurrentRaycast.gameObject = card.gameObject;
        onCard.pointerEnter = card.gameObject;
        card.OnBeginDrag(onCard);
        Engine.Step();
        var onField = new PointerEventData(null) { position = release };
        card.OnDrag(onField);
        Engine.Step();
        card.OnDrag(onField);
        var ghost = card.TargetPoolManager.GhostObject;
        Console.WriteLine($"drag: ghost {(ghost.activeSelf ? "shown at " + Place(ghost.transform.position) : "hidden")}, deploy area {(FiledObjectManager.GetInstance.myGenArea.isAreaOn ? "shown" : "hidden")}");
        card.OnEndDrag(onField);
        Engine.Step();
        return true;
    }
}
