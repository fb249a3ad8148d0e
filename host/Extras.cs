// What some stages and the title hold besides their templates: enemy spawners in the stages ending
// in 4 (AIGeneratorBuild), 6 (AIPartternGen), 8 (AIMaker) and 0 (RandomGenerator); the title's
// preview corner (MoveTest, Cannon with RedBullet, DiceAnimation, LoadingBar, UnitManagePanel,
// MakeUnitButton) and the store's RandomImage.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Writes what the renderer would draw of a preview as a text line for `show`.</summary>
public class ScreenLabel : MonoBehaviour
{
    /// <summary>
    /// This is called every LateUpdate, so it must be set before the first frame. Label sets it in
    /// the same call that adds the component.
    /// </summary>
    public Func<string> read;
    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the text shows the state those Updates
    /// left. The Text comes from Ui.Text in Label.
    /// </summary>
    void LateUpdate() => GetComponent<Text>().text = read();
}

public static partial class Scenes
{
    /// <summary>
    /// These are static, so the prefabs made on the first title load are kept for later loads. The
    /// null check in TitleExtras makes them only once.
    /// </summary>
    static GameObject previewBullet, previewHit;

    static void Label(string name, Transform parent, Func<string> read) => Ui.Add<ScreenLabel>(Ui.Text(name, parent).gameObject, l => l.read = read);

    /// <summary>
    /// Listeners run in the order they were added, so stop runs before AfterDestroy when the
    /// building dies.
    /// </summary>
    static DestroyableUnit EnemyBuilding(AIObject ai, float hp, UnityAction stop)
    {
        ai.gameObject.layer = UnitLayer;
        var body = Destroyable(ai.gameObject, ai, null, 2f);
        body.FullHP = hp;
        body.DeathAnimation.AddListener(stop);
        body.DeathAnimation.AddListener(body.AfterDestroy);
        return body;
    }

    static partial void StageExtras(int stage, AINexus nexus)
    {
        // For example, stage 7 gives 7 / 20 = 0, stage 45 gives 2, and stage 63 gives 3, which is
        // capped to 2.
        var size = (SizeEnum)Mathf.Min(2, stage / 20);
        // Only the last digit of the stage picks the spawner. Digits 1, 2, 3, 5, 7 and 9 add
        // nothing here.
        switch (stage % 10)
        {
            case 4:
                // Two generators are mirrored at x = -12 and x = 12 at z = 32. Each spawns Blue
                // and Yellow units, with 8 and 10 passed as Spawn's last argument.
                foreach (var x in new[] { -12f, 12f })
                    Generator("EnemyGenerator", new Vector3(x, 0, 32), Spawn(CardCategory.Unit, ColorEnum.Blue, size, 8f), Spawn(CardCategory.Unit, ColorEnum.Yellow, size, 10f));
                break;
            case 6:
                var barracks = Ui.Add<AIPartternGen>(Ui.Node3D("EnemyBarracks", null, new Vector3(0, 0, 34)));
                barracks.myDestroyableUnit = EnemyBuilding(barracks, 1200, barracks.StopCor);
                barracks.GenArea = 3;
                // Stage 6 gives false and stage 16 gives true, so the barracks loops only from the
                // second stage that ends in 6 onward.
                barracks.isLoop = stage > 10;
                // There is one entry per color, cast from 0 to 3, all of the stage's size and all
                // with 3 as the last argument.
                barracks.myGenInfos = Enumerable.Range(0, 4).Select(c => Spawn(CardCategory.Unit, (ColorEnum)c, size, 3f)).ToArray();
                break;
            case 8:
                foreach (var (color, x) in new[] { (ColorEnum.Red, -8f), (ColorEnum.Green, 8f) })
                    Ui.Add<AIMaker>(Ui.Node3D(color + "TowerMaker", null, new Vector3(x, 0, 38)), m => { m.GenColor = color; m.Level = stage / 10; });
                break;
            // When the panel is missing, no case matches, so a stage ending in 0 adds no spawner
            // on that load.
            case 0 when GameControllUIPanel.GetInstance != null: // its pools live with the persistent managers, absent on a debug start's first load
                var random = Ui.Node3D("EnemyRandomGenerator", null, Vector3.zero);
                Ui.Add<RandomGenerator>(random, r =>
                {
                    r.MinV2 = Child("Min", random, new Vector3(-10, 0, 28)).transform;
                    r.MaxV2 = Child("Max", random, new Vector3(10, 0, 40)).transform;
                    r.GenGap = 10;
                    // The cards come from the first card slot and are looked up by the color
                    // number and the size number.
                    var cards = GameControllUIPanel.GetInstance.unitCardSlots[0].DB_DropCardDatas;
                    r.enemyCardInfos = new[] { ColorEnum.Blue, ColorEnum.Red, ColorEnum.Green }.Select(c => cards.GetCardByIndexNumber((int)c, (int)size).TargetPoolManager).ToArray();
                });
                break;
        }
    }

    /// <summary>
    /// MoveTest's bools, each mapped as it is set: Walking passes through isIdle true, so no bool
    /// leads to Idle but isWalking false (IdleMotion); Attack's 1.5 s clip ends in Idle.
    /// </summary>
    static RuntimeAnimatorController PreviewAnimator()
    {
        var c = Controller("Preview", "Idle",
            ("Idle", 1f, null, true, null, None),
            ("Walk", 1f, null, true, null, None),
            ("Attack", 1.5f, "Idle", false, null, None),
            ("Dead", 1f, null, false, null, None));
        c.bools[("Attack", true)] = "Attack";
        c.bools[("isWalking", true)] = "Walk";
        c.bools[("isWalking", false)] = "Idle";
        c.bools[("isDead", true)] = "Dead";
        return c;
    }

    /// <summary>
    /// Idle is prepended so it comes first and is the only looping state. Each face becomes a
    /// one-second, non-looping state whose fifth element is its own name.
    /// </summary>
    static RuntimeAnimatorController DiceAnimator(string[] faces) => Controller("Dice", "Idle",
        faces.Select(f => (f, 1f, (string)null, false, f, None)).Prepend(("Idle", 1f, null, true, null, None)).ToArray());

    static partial void TitleExtras(Transform canvas)
    {
        // The first title load makes the bullet and hit prefabs, and every later load reuses them.
        if (previewBullet == null)
        {
            previewBullet = Prefab("RedBullet");
            previewBullet.AddComponent<RedBullet>();
            previewHit = Prefab("PreviewHit");
            Ui.Add<ParticleSystem>(previewHit, p => p.duration = 0.5f);
        }
        var corner = Ui.Rect("PreviewCorner", canvas);
        var model = Ui.Node3D("PreviewModel", null, new Vector3(-4, 0, 20));
        var move = Ui.Add<MoveTest>(model, m =>
        {
            m.animator = Ui.Add<Animator>(model, a => a.runtimeAnimatorController = PreviewAnimator());
            m.atkParti = previewHit.GetComponent<ParticleSystem>();
            m.partiPos = Child("HitPoint", model, Vector3.forward).transform;
        });
        // The label shows the animator's current state, plus ", hit" while any PreviewHit clone's
        // particle system is playing.
        Label("PreviewPose", model.transform, () => move.animator.CurrentState
            + (Engine.AllObjects.Any(g => g.name == "PreviewHit(Clone)" && g.GetComponent<ParticleSystem>().isPlaying) ? ", hit" : ""));
        // Attack and Walk are wrapped in MakeUnitButton so the Idle and Dead buttons below can
        // enable and disable them together.
        var actions = new[] { Ui.Button("PreviewAttack", corner, move.Attack), Ui.Button("PreviewWalk", corner, move.Walking) }
            .Select(b => Ui.Add<MakeUnitButton>(b.gameObject, m => m.myImage = b.GetComponent<Image>())).ToArray();
        Ui.Button("PreviewIdle", corner, () => { move.IdleMotion(); foreach (var a in actions) a.EnableButton(); });
        Ui.Button("PreviewDead", corner, () => { move.Dead(); foreach (var a in actions) a.DisableButton(); });

        var cannonGo = Ui.Node3D("PreviewCannon", null, new Vector3(4, 0, 20));
        var cannon = Ui.Add<Cannon>(cannonGo, c =>
        {
            c.go_bullet = previewBullet;
            c.startTr = Child("Muzzle", cannonGo, Vector3.up).transform;
            c.endTr = Child("Target", cannonGo, new Vector3(0, 0, 12)).transform;
        });
        Ui.Button("PreviewShoot", corner, cannon.Shooting);
        // The cannon stands at z = 20, so the label subtracts 20. A bullet at z 26.3 and height
        // 1.5 reads "(6.3 ahead, 1.5 up)", and "none" shows when no bullet is active.
        Label("PreviewBullets", cannonGo.transform, () => string.Join(" ", Engine.AllObjects.Where(g => g.activeInHierarchy && g.GetComponent<RedBullet>() != null)
            .Select(g => $"({g.transform.position.z - 20:0.#} ahead, {g.transform.position.y:0.#} up)").DefaultIfEmpty("none")));

        // The faces are the names of ColorEnum values 0 to 3. They serve as the dice animation
        // names and in the sprite names Unit{face}0.
        var faces = Enumerable.Range(0, 4).Select(c => ((ColorEnum)c).ToString()).ToArray();
        var diceGo = Ui.Node("Dice", corner);
        var dice = Ui.Add<DiceAnimation>(diceGo, d => d.AnimationNames = faces);
        Ui.Add<Animator>(diceGo, a => a.runtimeAnimatorController = DiceAnimator(faces));
        Label("DiceFace", diceGo.transform, () => dice.myAnim.CurrentState);
        // The integer Random.Range excludes its upper bound, so this picks 0 to 3. GameHost seeds
        // Random with 1, which makes the rolls repeat from run to run.
        Ui.Button("RollDice", corner, () => dice.DiceRot(UnityEngine.Random.Range(0, faces.Length)));

        var page = Ui.Node("LoadingPage", canvas, false);
        var loading = Ui.Add<LoadingBar>(corner.gameObject, l => { l.myGameObject = page; l.LoadingBarImage = Ui.Image("LoadingBar", page.transform); });
        Ui.Button("LoadingTest", corner, loading.LoadingTest);

        var ui = GameControllUIPanel.GetInstance;
        // Unlike the case 0 guard in StageExtras, this reads GetInstance without a null check.
        var manage = Ui.Add<UnitManagePanel>(Ui.Node("UnitManagePanel", corner), u => { u.myObject = ui.SettingTrf.gameObject; u.myObject2 = ui.CoinTrf.gameObject; u.texts = new Text[0]; });
        Ui.Button("MoveStage1", manage.transform, () => manage.MoveStage(1));

        var ad = canvas.GetComponent<TitleUIPannel>().StorePanelTrf.Find("GreenCardAd");
        var card = Ui.Image("GreenCardAdCard", ad);
        Ui.Add<RandomImage>(card.gameObject, r => { r.myImage = card; r.images = faces.Select(f => Art($"Unit{f}0")).ToArray(); });
        // The first image is set here so the label has a sprite name before RandomImage changes
        // it.
        card.sprite = card.GetComponent<RandomImage>().images[0];
        Label("GreenCardAdShows", card.transform, () => card.sprite.name);
    }
}
