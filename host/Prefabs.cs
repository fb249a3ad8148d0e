// The card prefabs, made in loops: for each CardCategory x ColorEnum x size a pool, the prefab it
// pops (unit, building or magic circle) and the card data the slots deal.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Looks up an instance field by name, public or not, on the runtime type of target and assigns
    /// value to it. Private fields declared only on a base class are not searched, so such a name
    /// yields null from GetField and the SetValue call then throws.
    /// </summary>
    public static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Each tuple becomes a State stored under its name. Its next names the state that follows a
    /// non-looping state, and its events are (time, function name) pairs. A non-null trigger maps
    /// that trigger name to the state, so states without a trigger are reached only as the default
    /// or through another state's next. A repeated state or trigger name is assigned by key again
    /// rather than added twice.
    /// </summary>
    static RuntimeAnimatorController Controller(string name, string first, params (string state, float length, string next, bool loop, string trigger, (float, string)[] events)[] states)
    {
        // defaultState is only a name and is not checked against the states added below.
        var c = new RuntimeAnimatorController { name = name, defaultState = first };
        foreach (var s in states)
        {
            // ToList gives each state its own list, so the shared None array is never the list a
            // state holds.
            c.states[s.state] = new RuntimeAnimatorController.State { name = s.state, length = s.length, next = s.next, loop = s.loop, events = s.events.ToList() };
            if (s.trigger != null) c.triggers[s.trigger] = s.state;
        }
        return c;
    }

    /// <summary>
    /// Empty event list shared by every state that raises no animation events.
    /// </summary>
    static readonly (float, string)[] None = new (float, string)[0];

    /// <summary>
    /// Entry plays for 0.5 and then moves on to Idle. Attack has length 1, raises AttackTarget at
    /// 0.3, AttackTarget2 at 0.5 and DoAttackWait at 0.7, and then returns to Walking. Dead raises
    /// AfterDestroy at 0.9 and has no next state.
    /// </summary>
    static RuntimeAnimatorController UnitAnimator() => Controller("Unit", "Entry",
        ("Entry", 0.5f, "Idle", false, null, None),
        ("Idle", 1f, null, true, "DoIdle", None),
        ("Walking", 1f, null, true, "DoWalk", None),
        ("Attack", 1f, "Walking", false, "DoAttack", new[] { (0.3f, "AttackTarget"), (0.5f, "AttackTarget2"), (0.7f, "DoAttackWait") }),
        ("Dead", 1f, null, false, "DoDead", new[] { (0.9f, "AfterDestroy") }),
        ("Dance", 1f, null, true, "DoDance", None));

    /// <summary>
    /// Trees start in Idle. Their Attack state loops and raises AttackTarget at 0.5 of each 1-long
    /// cycle.
    /// </summary>
    static RuntimeAnimatorController TreeAnimator() => Controller("Tree", "Idle",
        ("Idle", 1f, null, true, "DoIdle", None),
        ("Attack", 1f, null, true, "DoAttack", new[] { (0.5f, "AttackTarget") }));

    /// <summary>
    /// Empty 3D node under parent at position, used for attach points such as Head, Waist, Launcher
    /// and the muzzles.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 position) => Ui.Node3D(name, parent.transform, position);

    /// <summary>
    /// Named empty mesh; here only the name tells the player look from the enemy look.
    /// </summary>
    static Mesh Mesh(string name) => new Mesh { name = name };

    /// <summary>
    /// One pool per category (3), colour (4) and size (3), 36 in all. They are stored at [cat,
    /// color, size], so the card data in Controller finds a unit's pool by the same three indexes.
    /// Each pool gets its own prefab, and the prefabs share only the two animator controllers and
    /// the particles.
    /// </summary>
    static UnitPoolManager[,,] UnitPools(Transform parent, Particles particles)
    {
        var root = Ui.Node("UnitPools", parent, true, false).transform;
        // The array bounds must match the loop limits below and the range of the enum casts;
        // adding a category or colour means changing both.
        var pools = new UnitPoolManager[3, 4, 3];
        // One controller of each kind is built once and shared by every unit prefab or tree
        // prefab.
        var unitAnimator = UnitAnimator();
        var treeAnimator = TreeAnimator();
        for (int cat = 0; cat < 3; cat++)
            for (int color = 0; color < 4; color++)
                for (int size = 0; size < 3; size++)
                {
                    // Category name, colour name and size digit, for example CardCategory.Unit,
                    // ColorEnum.Red and size 2 give "UnitRed2". Controller uses the same pattern
                    // for card nodes and card art.
                    string name = $"{(CardCategory)cat}{(ColorEnum)color}{size}";
                    var pool = Pool<UnitPoolManager>(name + "Pool", root);
                    pool.poolList = new List<UnitInfo>();
                    var prefab = Prefab(name, UnitLayer);
                    // Scale grows 0.3 per size step: 1, 1.3 and 1.6.
                    prefab.transform.localScale = Vector3.one * (1f + 0.3f * size);
                    // UnitInfo links the prefab back to its pool and to its own transform and
                    // object. The builders below fetch it with GetComponent, so it must be added
                    // before them.
                    var info = Ui.Add<UnitInfo>(prefab, u => { u.myPoolManager = pool; u.myTrf = prefab.transform; u.myObj = prefab; });
                    pool.poolObject = info;
                    pool.GhostObject = Ui.Node3D(name + "Ghost", pool.transform, Vector3.zero, false);
                    // Category 0 builds a unit, 1 a building and any other index a magic circle.
                    // The AIObject each builder returns is kept on the UnitInfo.
                    if (cat == 0) info.myAIUnit = Unit(prefab, (ColorEnum)color, size, unitAnimator, particles);
                    else if (cat == 1) info.myAIUnit = Building(prefab, (ColorEnum)color, size, treeAnimator, particles);
                    else info.myAIUnit = MagicCircle(prefab, (ColorEnum)color, size, particles);
                    pools[cat, color, size] = pool;
                }
        return pools;
    }

    /// <summary>
    /// Adds the DestroyableUnit that takes hits for owner, with a Waist node one unit up and radius
    /// as its attackedableRadius.
    /// </summary>
    static DestroyableUnit Destroyable(GameObject prefab, AIObject owner, UnitInfo info, float radius)
    {
        return Ui.Add<DestroyableUnit>(prefab, d =>
        {
            d.myUnitInfo = info;
            d.myAiUnit = owner;
            d.myTrf = prefab.transform;
            d.waistTrf = Child("Waist", prefab, Vector3.up).transform;
            d.attackedableRadius = radius;
            // A fresh event is required, because every caller adds listeners to DeathAnimation
            // right after this returns.
            d.DeathAnimation = new UnityEvent();
        });
    }

    static Detector Detector(GameObject prefab, AIObject owner, float seekArea) => Ui.Add<Detector>(prefab, d =>
    {
        // Shifting turns the layer index into a one-bit mask, so only UnitLayer is scanned; for
        // example, layer 8 gives 256.
        d.DetectLayerMask = 1 << UnitLayer;
        d.SeekArea = seekArea;
        d.myAiUnit = owner;
        d.myTrf = prefab.transform;
    });

    /// <summary>
    /// The moving unit gets AIUnit, Attacker, NavMeshAgent and the Detector on the prefab. Its
    /// Model child carries the Animator, the skinned renderer and AnimationFunctions, whose events
    /// are then hooked to death and attack handlers. UnitInfo must already be on the prefab.
    /// </summary>
    static AIObject Unit(GameObject prefab, ColorEnum color, int size, RuntimeAnimatorController animator, Particles particles)
    {
        var info = prefab.GetComponent<UnitInfo>();
        var unit = prefab.AddComponent<AIUnit>();
        var attacker = prefab.AddComponent<Attacker>();
        var model = Child("Model", prefab, Vector3.zero);
        // All four events are created here, before the listeners added at the end of this method.
        var events = Ui.Add<AnimationFunctions>(model, a =>
        {
            a.attackTargetEvent = new UnityEvent();
            a.attackTargetEvent2 = new UnityEvent();
            a.afterDestroyEvent = new UnityEvent();
            a.AttackWait = new UnityEvent();
        });
        unit.myColor = color;
        unit.sizeLevel = size;
        unit.myAttacker = attacker;
        unit.myAnimator = Ui.Add<Animator>(model, a => a.runtimeAnimatorController = animator);
        unit.myRen = model.AddComponent<SkinnedMeshRenderer>();
        unit.playerMesh = Mesh($"Player{color}");
        unit.enemyMesh = Mesh($"Enemy{color}");
        unit.myTrf = prefab.transform;
        unit.myHeadTrf = Child("Head", prefab, Vector3.up * 2).transform;
        unit.myNavAgent = prefab.AddComponent<NavMeshAgent>();
        unit.myNavMeshObstacle = prefab.AddComponent<NavMeshObstacle>();
        // The obstacle is added but starts disabled, so only the agent is active on the prefab.
        unit.myNavMeshObstacle.enabled = false;
        unit.myBuffs = new List<YellowMagicCircle>();
        // Yellow units attack from 9 away, every other colour from 1.5.
        unit.AttackRadius = color == ColorEnum.Yellow ? 9f : 1.5f;
        unit.myDetector = Detector(prefab, unit, 14f);
        // Hit radius grows 0.25 per size step: 0.5, 0.75 and 1.0.
        var body = Destroyable(prefab, unit, info, 0.5f + 0.25f * size);
        unit.myDestroyalbeUnit = body;
        // Death runs in two steps. The body's DeathAnimation calls PlayDeathAnimation, and
        // afterDestroyEvent later calls body.AfterDestroy.
        body.DeathAnimation.AddListener(unit.PlayDeathAnimation);
        events.afterDestroyEvent.AddListener(body.AfterDestroy);
        events.AttackWait.AddListener(unit.AttackWaitOn);
        attacker.myAiUnit = unit;
        // Splash area is 4 for every unit; Green uses the poison particle pool and the others use
        // boom.
        attacker.splashAttackInfo = new SplashAttackInfo { Area = 4f, myParticlePool = color == ColorEnum.Green ? particles.poison : particles.boom };
        // A single launcher, 2.5 up and 0.5 forward, serves as both missile start points.
        var launcher = Child("Launcher", prefab, new Vector3(0, 2.5f, 0.5f)).transform;
        attacker.rangeAttackInfo = new RangeAttackInfo { myProjectTilePoolManager = particles.missiles, missileStartTrf = launcher, missileStartTrf2 = launcher, Speed = 24f };
        // Red hits with a splash, Green with a self-destruct and Blue with a normal attack. Every
        // other colour, Yellow among them, uses the two-step range attack: one listener on
        // attackTargetEvent and one on attackTargetEvent2.
        switch (color)
        {
            case ColorEnum.Red: events.attackTargetEvent.AddListener(attacker.SplashDamageAttack); break;
            case ColorEnum.Green: events.attackTargetEvent.AddListener(unit.SelfDestructAttack); break;
            case ColorEnum.Blue: events.attackTargetEvent.AddListener(attacker.NormalAttack); break;
            default:
                events.attackTargetEvent.AddListener(attacker.RangeAttackHeadProvide);
                events.attackTargetEvent2.AddListener(attacker.RangeDamageHeadAttack);
                break;
        }
        return unit;
    }

    /// <summary>A building's DestroyableUnit starts at its level-1 HP, set in the prefab (its SetLevel keeps HP).</summary>
    static DestroyableUnit BuildingBody(GameObject prefab, AIObject owner, UnitInfo info, ColorEnum color, int size, UnitPowerInformations power)
    {
        var body = Destroyable(prefab, owner, info, 1.5f);
        // FullHP is the colour's Level1Hp times the size multiplier; for example, Level1Hp 400 and
        // multiplier 1.5 give 600. Both arrays are indexed by the colour and size numbers.
        body.FullHP = power.BuildPowerBalance[(int)color].Level1Hp * power.SizeMultiplePowers[size].multiplePower;
        return body;
    }

    /// <summary>
    /// Each colour adds a different building component. Red, Green and default get a body from
    /// BuildingBody and then add their own death handler before body.AfterDestroy on
    /// DeathAnimation. Blue gets no DestroyableUnit here.
    /// </summary>
    static AIObject Building(GameObject prefab, ColorEnum color, int size, RuntimeAnimatorController treeAnimator, Particles particles)
    {
        var info = prefab.GetComponent<UnitInfo>();
        // GameControllUIPanel's instance must exist before the pools are built, or this read
        // fails.
        var power = GameControllUIPanel.GetInstance.myPowerInformations;
        switch (color)
        {
            case ColorEnum.Red:
                var cannon = prefab.AddComponent<AICannon>();
                var body = BuildingBody(prefab, cannon, info, color, size, power);
                cannon.sizeLevel = size;
                cannon.myTrf = prefab.transform;
                cannon.rotateTrf = Child("Head", prefab, Vector3.up * 2).transform;
                cannon.myDestroyableUnit = body;
                cannon.BaseRendererFilter = prefab.AddComponent<MeshFilter>();
                cannon.HeadRendererFilter = cannon.rotateTrf.gameObject.AddComponent<MeshFilter>();
                cannon.playerBaseMesh = Mesh("PlayerCannonBase");
                cannon.enemyBaseMesh = Mesh("EnemyCannonBase");
                cannon.playerHeadMesh = Mesh("PlayerCannonHead");
                cannon.enemyHeadMesh = Mesh("EnemyCannonHead");
                cannon.myDeathParticle = particles.boom;
                cannon.myDetector = Detector(prefab, cannon, 18f);
                // A cannon gets size + 1 muzzles on its rotating head, one unit forward and
                // centred on x. Size 0 gives 0; size 1 gives -0.5 and 0.5; size 2 gives -1, 0 and
                // 1.
                cannon.myRangeAttackInfo = Enumerable.Range(0, size + 1).Select(i => new RangeAttackInfo
                {
                    myProjectTilePoolManager = particles.missiles,
                    missileStartTrf = Child("Muzzle" + i, cannon.rotateTrf.gameObject, new Vector3(i - size / 2f, 0, 1)).transform,
                    Speed = 20f,
                }).ToArray();
                // This listener is added first, so it runs before body.AfterDestroy when
                // DeathAnimation is invoked.
                body.DeathAnimation.AddListener(cannon.SetAiStateDeath);
                body.DeathAnimation.AddListener(body.AfterDestroy);
                return cannon;
            case ColorEnum.Green:
                var tree = prefab.AddComponent<AIGreenTree>();
                var treeBody = BuildingBody(prefab, tree, info, color, size, power);
                var model = Child("Model", prefab, Vector3.zero);
                // The tree gets the same four events as units, but only attackTargetEvent gets a
                // listener.
                var events = Ui.Add<AnimationFunctions>(model, a => { a.attackTargetEvent = new UnityEvent(); a.attackTargetEvent2 = new UnityEvent(); a.afterDestroyEvent = new UnityEvent(); a.AttackWait = new UnityEvent(); });
                tree.sizeLevel = size;
                tree.myAnim = Ui.Add<Animator>(model, a => a.runtimeAnimatorController = treeAnimator);
                tree.myDestroyableUnit = treeBody;
                tree.myMeshRen = model.AddComponent<SkinnedMeshRenderer>();
                tree.playerBaseMesh = Mesh("PlayerTree");
                tree.enemyBaseMesh = Mesh("EnemyTree");
                tree.myDeathParticle = particles.boom;
                // Tree splash area is 6 + size, with no particle pool set.
                tree.greenTreeAttackInfo = new SplashAttackInfo { Area = 6f + size };
                events.attackTargetEvent.AddListener(tree.AttackNearObjects);
                treeBody.DeathAnimation.AddListener(tree.SetTreeDead);
                treeBody.DeathAnimation.AddListener(treeBody.AfterDestroy);
                return tree;
            case ColorEnum.Blue:
                var box = prefab.AddComponent<AIBlueBox>();
                box.sizeLevel = size;
                box.myTrf = prefab.transform;
                box.myUnitInfo = info;
                box.BaseRendererFilter = prefab.AddComponent<MeshFilter>();
                box.playerBaseMesh = Mesh("PlayerBox");
                box.enemyBaseMesh = Mesh("EnemyBox");
                box.LightTrf = Child("Light", prefab, Vector3.zero).transform;
                box.originRen = prefab.AddComponent<MeshRenderer>();
                // lightRen holds the child GameObject itself; its MeshRenderer is added on the
                // next line.
                box.lightRen = Child("LightRenderer", box.LightTrf.gameObject, Vector3.zero);
                box.lightRen.AddComponent<MeshRenderer>();
                // Blue box splash area is 5 + size, shown with boom particles.
                box.blueBoxDamageInfo = new SplashAttackInfo { Area = 5f + size, myParticlePool = particles.boom };
                return box;
            default:
                var tower = prefab.AddComponent<AIYellowBox>();
                var towerBody = BuildingBody(prefab, tower, info, color, size, power);
                tower.sizeLevel = size;
                tower.myDestroyableUnit = towerBody;
                tower.myDeathParticle = particles.boom;
                // addLevel is one more than size: 1, 2 or 3.
                tower.addLevel = size + 1;
                towerBody.DeathAnimation.AddListener(tower.AfterDestroy);
                towerBody.DeathAnimation.AddListener(towerBody.AfterDestroy);
                return tower;
        }
    }

    static AIObject MagicCircle(GameObject prefab, ColorEnum color, int size, Particles particles)
    {
        var info = prefab.GetComponent<UnitInfo>();
        var circle = Child("Circle", prefab, Vector3.zero);
        // Every circle shares this splash, with area 8 + 2·size (8, 10 or 12); the colour then
        // sets its particle pool and component.
        var skill = new SplashAttackInfo { Area = 8f + 2f * size };
        switch (color)
        {
            case ColorEnum.Red:
                skill.myParticlePool = particles.meteor;
                // Red drops 2 + size fireballs (2, 3 or 4) from the fireBalls pool.
                return Ui.Add<RedMagicCircle>(prefab, r => { r.sizeLevel = size; r.myUnitInfo = info; r.myParticle = circle; r.FireBallDamageInfos = skill; r.myFireBallPoolManager = particles.fireBalls; r.attackCount = 2 + size; });
            case ColorEnum.Green:
                skill.myParticlePool = particles.poison;
                return Ui.Add<GreenMagicCircle>(prefab, g => { g.sizeLevel = size; g.myUnitInfo = info; g.myCircleParticle = circle; g.greenSkillInfo = skill; });
            case ColorEnum.Blue:
                skill.myParticlePool = particles.hit;
                return Ui.Add<BlueMagicCircle>(prefab, b => { b.sizeLevel = size; b.myUnitInfo = info; b.myCircleParticle = circle; b.BlueSkillInfo = skill; });
            default:
                // The buff is given as the circle appears, before its SetLevel: the prefab holds the level-1 power.
                var power = GameControllUIPanel.GetInstance.myPowerInformations;
                // Same rule as building HP: the colour's Level1Power times the size multiplier.
                skill.Power = power.MagicPowerBalance[(int)color].Level1Power * power.SizeMultiplePowers[size].multiplePower;
                return Ui.Add<YellowMagicCircle>(prefab, y => { y.sizeLevel = size; y.myTrf = prefab.transform; y.myUnitInfo = info; y.myParticle = circle; y.myBuffInfo = skill; });
        }
    }

    /// <summary>The three card slots with their card data (one UnitCard per colour and size) and the star timer.</summary>
    static void Controller(GameControllUIPanel ui, UnitPoolManager[,,] pools, Transform canvas)
    {
        // Builds a shared card prefab, then one slot per category. Each slot's DropCardColors
        // holds four ColorContentsInfo, one per colour, with three UnitCards each, one per size.
        // Every card points at pools[cat, color, size]. Save keys are built from the category and
        // colour names.
        ui.ControllerPanel = Ui.Node("ControllerPanel", canvas, false);
        var data = Ui.Node("CardData", ui.transform, false).transform;
        var cardPrefab = Prefab("Card");
        // The RectTransform must exist before the next line casts cardPrefab.transform to
        // RectTransform.
        cardPrefab.AddComponent<RectTransform>();
        Ui.Add<UnitCard>(cardPrefab, c => { c.myImage = cardPrefab.AddComponent<Image>(); c.myTrf = (RectTransform)cardPrefab.transform; });
        ui.unitCardSlots = new UnitCardSlot[3];
        for (int cat = 0; cat < 3; cat++)
        {
            var category = (CardCategory)cat;
            var slotTrf = Ui.Rect(category + "Slot", ui.ControllerPanel.transform);
            // Slots sit at x -500 and are stacked 220 apart: y -700, -920 and -1140.
            slotTrf.anchoredPosition = new Vector2(-500, -700 - 220 * cat);
            var slot = Ui.Add<UnitCardSlot>(slotTrf.gameObject);
            // Held as object so the fields set through reflection land on the same instance that
            // is cast back when the slot is filled.
            object drop = new DropCardColors();
            SetField(drop, "SaveKeyName", "Equip" + category);
            SetField(drop, "equipCardNumbers", new int[3]);
            SetField(drop, "colorContentsInfos", Enumerable.Range(0, 4).Select(color =>
            {
                object colorInfo = new ColorContentsInfo { myColorEnum = (ColorEnum)color, isUsable = new BoolSaver { SaveKeyName = $"Usable{category}{(ColorEnum)color}" } };
                // The level key depends only on the category, so all four colours in one slot
                // share "CardLevel" plus the category. Setting it through the object-typed
                // variable keeps the change on the instance cast back on the next line, whether
                // ColorContentsInfo is a class or a struct.
                SetField(colorInfo, "SaveLevelKeyName", "CardLevel" + category);
                var content = (ColorContentsInfo)colorInfo;
                content.SameColorCardSizeArray = Enumerable.Range(0, 3).Select(size =>
                {
                    var go = Ui.Node($"{category}{(ColorEnum)color}{size}Card", data);
                    return Ui.Add<UnitCard>(go, c =>
                    {
                        c.myCardCategory = category;
                        c.unitSlotColorNumber = color;
                        c.unitSizeLevel = size;
                        // Each card spawns at a single position, the origin.
                        c.genPositions = new[] { Vector3.zero };
                        c.TargetPoolManager = pools[cat, color, size];
                        c.myImage = go.AddComponent<Image>();
                        c.myImage.sprite = Art($"{category}{(ColorEnum)color}{size}");
                        c.myTrf = (RectTransform)go.transform;
                    });
                }).ToArray();
                return content;
            }).ToArray());
            slot.myCategory = category;
            slot.DB_DropCardDatas = (DropCardColors)drop;
            slot.CardSlotTrf = Ui.Rect(category + "Cards", slotTrf);
            slot.haveCardStack = new List<UnitCard>();
            // Only the Skill category's slot is flagged as a skill slot.
            slot.isSkillSlot = category == CardCategory.Skill;
            slot.Tween_Speed = 1024;
            slot.OverCardText = Ui.Text(category + "OverCards", slotTrf);
            slot.poolList = new List<UnitCard>();
            // The slot pools copies of the shared card prefab, not the data cards kept under
            // CardData.
            slot.poolObject = cardPrefab.GetComponent<UnitCard>();
            slot.CoolTimeText = Ui.Text(category + "CoolTime", slotTrf);
            slot.CoolTimeImage = Ui.Image(category + "CoolTimeBar", slotTrf);
            slot.CoolTimeLevelValueSaver = new IntSaver { SaveKeyName = "CoolTimeLevel" + category };
            ui.unitCardSlots[cat] = slot;
        }
        var stars = Ui.Rect("StarTimer", ui.ControllerPanel.transform);
        // Star names count from 1 while the array indexes run from 0 to 2.
        ui.RateStars = Enumerable.Range(1, 3).Select(i => Ui.Image($"Star{i}Bar", stars)).ToArray();
        ui.RateStarsBackGround = Enumerable.Range(1, 3).Select(i => Ui.Image($"Star{i}Back", stars)).ToArray();
    }
}
