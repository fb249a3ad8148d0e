// The `show` command: prints what the screen holds, as text.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public partial class GameHost
{
    /// <summary>
    /// Prints only x and z, with at most one decimal: 12.34 gives "12.3" and 5 gives "5".
    /// </summary>
    static string Place(Vector3 p) => $"({p.x:0.#}, {p.z:0.#})";

    /// <summary>Active, and for UI also on the screen and not scaled away (panels slide or shrink out).</summary>
    public static bool Visible(GameObject g)
    {
        // Inactive objects are never visible, and active non-UI objects always are. A UI object
        // also needs its world x within ±1242, y within ±2208 and x scale above 0.01.
        if (!g.activeInHierarchy) return false;
        if (!(g.transform is RectTransform)) return true;
        var p = g.transform.position;
        return Mathf.Abs(p.x) < 1242 && Mathf.Abs(p.y) < 2208 && Mathf.Abs(g.transform.lossyScale.x) > 0.01f;
    }

    static string StageList()
    {
        var select = Object.FindObjectOfType<StageSelectPanel>();
        if (select == null) return "";
        // Curtain state comes from the left curtain: alpha at least 1 with x scale above 1.01 is
        // "closing in", alpha at least 1 otherwise is "closed", alpha 0 or less is "open", and
        // anything between is "opening".
        float alpha = select.LeftCutton.color.a;
        string curtains = $"  title curtains: {(alpha >= 1 ? (select.LeftCuttonTrf.localScale.x > 1.01f ? "closing in" : "closed") : alpha <= 0 ? "open" : "opening")}\n";
        if (!Visible(select.stagePanelTrf.gameObject)) return curtains;
        // A tutorial button with value 2 that takes no clicks and has two active stars prints
        // "T2(dark)**". The bonus text is added only while the bonus panel is active and parented
        // to that button.
        string Label(StageSelectButton b) =>
            (b.isTutorialStage ? "T" : "") + b.myStageValue + (b.myImage.raycastTarget ? "" : "(dark)")
            + (select.BounsPanel.parent == b.transform && select.BounsPanel.gameObject.activeSelf ? $"({select.BounsPanelText.text})" : "")
            + new string('*', b.RateStarObject.Count(o => o.activeSelf)) + (b.myImage.sprite == select.Selected_Stage_btn ? "(selected)" : "");
        return curtains + "  stages: " + string.Join(" ", select.myTutorialStageSelectButtons.Concat(select.myStageSelectButtons).Select(Label)) + "\n";
    }

    public string Show()
    {
        var sb = new StringBuilder();
        // The header names the scene and the time, and marks the game paused when timeScale is 0.
        sb.AppendLine($"== {Engine.ActiveScene} at {Time.time:0.##} s{(Time.timeScale == 0 ? " (paused)" : "")}");
        var shown = Engine.Objects.Where(Visible).ToList();
        sb.Append(StageList());
        // Texts inside stage or upgrade buttons are skipped, since those buttons get their own
        // lines. A text is marked dimmed when its red or alpha is below 0.9.
        foreach (var t in shown.Select(g => g.GetComponent<Text>()).Where(t => t != null && !string.IsNullOrEmpty(t.text)
            && t.GetComponentInParent<StageSelectButton>() == null && t.GetComponentInParent<UpgradeCardButton>() == null))
            sb.AppendLine($"  {t.name}: {t.text}{(t.color.r < 0.9f || t.color.a < 0.9f ? " (dimmed)" : "")}");
        foreach (var b in shown.Select(g => g.GetComponent<UpgradeCardButton>()).Where(b => b != null))
            sb.AppendLine($"  {b.name}: {b.ViewLevelText.text}, price {b.ViewPriceText.text}{(b.ViewPriceText.color.r < 0.9f ? " (not buyable)" : "")}"
                + (b.equipMark.activeSelf ? ", equipped" : "") + (b.myImage.sprite == b.changeSprite ? ", highlighted" : ""));
        // Only images whose names end in "Bar" report their fill amount.
        foreach (var i in shown.Select(g => g.GetComponent<Image>()).Where(i => i != null && i.name.EndsWith("Bar")))
            sb.AppendLine($"  {i.name}: {i.fillAmount:0.##}");
        // A button is listed only while its Image takes raycasts. Its sprite name is added in
        // brackets when it differs from the button's name.
        var buttons = shown.Select(g => g.GetComponent<Button>()).Where(b => b != null && b.GetComponent<Image>().raycastTarget)
            .Select(b => b.GetComponent<Image>().sprite is Sprite s && s.name != b.name ? $"{b.name}[{s.name}]" : b.name);
        sb.AppendLine("  buttons: " + string.Join(", ", buttons));
        var ui = GameControllUIPanel.GetInstance;
        if (ui != null)
        {
            if (ui.LeftCutton.gameObject.activeInHierarchy)
                sb.AppendLine($"  curtains: {(Mathf.Abs(ui.LeftCutton.anchoredPosition.x) < 1 ? "closed" : Mathf.Abs(ui.LeftCutton.anchoredPosition.x) >= 620 ? "open" : "moving")}");
            if (ui.ControllerPanel.activeInHierarchy)
                foreach (var slot in ui.unitCardSlots)
                    sb.AppendLine($"  {slot.myCategory} cards: " + string.Join(" ", slot.haveCardStack.Select(c => $"{(ColorEnum)c.unitSlotColorNumber}{c.unitSizeLevel}{(c.isLock ? "(locked)" : "")}"))
                        + $" {slot.OverCardText.text}".TrimEnd());
        }
        var tutorial = ui?.tutorialPanel;
        if (tutorial != null && tutorial.DragIconImg.gameObject.activeInHierarchy)
        {
            // Reads the private targetPosition and scales canvas units to pixels; for example, x
            // 310 on a canvas 1242 wide with Screen.width 621 gives 155. A ray from the main
            // camera then finds the ground point the drag icon aims at.
            var target = (Vector2)typeof(TutorialPanel).GetField("targetPosition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tutorial);
            var screen = new Vector3(target.x / tutorial.myCanvas.sizeDelta.x * Screen.width, target.y / tutorial.myCanvas.sizeDelta.y * Screen.height);
            sb.AppendLine(Physics.Raycast(Camera.main.ScreenPointToRay(screen), out var hit)
                ? $"  drag icon: {tutorial.DragIconImg.sprite?.name} to {Place(hit.point)}" : "  drag icon shown");
        }
        var end = GameManager.GetInstance?.stageEndPanel;
        if (end != null && Visible(end.WinPanel))
            sb.AppendLine($"  win stars: {end.RateStars.Count(r => Visible(r.gameObject))}, coins falling: {end.fallCoinPoolManagers.Sum(f => f.transform.childCount - f.poolList.Count)}"
                + (end.JamPanel.activeInHierarchy ? $", gem won: {end.JamImage.sprite?.name}" : ""));
        var field = FiledObjectManager.GetInstance;
        // Units and nexus HP are listed on every scene except MainTitle.
        if (field != null && Engine.ActiveScene != "MainTitle")
        {
            foreach (var (side, info) in new[] { ("player", field.PlayerDestroyableUnitsInfo), ("enemy", field.EnemyDestroyableUnitsInfo) })
            {
                if (info.Nexus != null) sb.AppendLine($"  {side} nexus HP {info.Nexus.HP:0}/{info.Nexus.FullHP:0}");
                foreach (var u in info.DestroyableUnitList)
                    sb.AppendLine($"  {side} {u.name.Replace("(Clone)", "")} HP {u.HP:0}/{u.FullHP:0} at {Place(u.myTrf.position)}");
            }
            // Shown AIObjects other than a nexus are listed without HP when they have no
            // DestroyableUnit or their HP is 0 or less.
            foreach (var g in shown.Where(g => g.GetComponent<AIObject>() is AIObject a && !(a is AINexus) && (g.GetComponent<DestroyableUnit>() == null || g.GetComponent<DestroyableUnit>().HP <= 0)))
                sb.AppendLine($"  {(g.GetComponent<AIObject>().GetIsPalyerUnit() ? "player" : "enemy")} {g.name.Replace("(Clone)", "")} at {Place(g.transform.position)}");
        }
        var music = SoundManager.GetInstance?.bgmSound;
        if (music != null && music.isPlaying) sb.AppendLine($"  music: {(music.mute ? "muted" : "playing")}");
        if (AudioSource.Played.Count > 0) sb.AppendLine("  sounds: " + string.Join(", ", AudioSource.Played));
        // Cleared after each listing, so the next show lists only the sounds played since this
        // one.
        AudioSource.Played.Clear();
        return sb.ToString();
    }
}
