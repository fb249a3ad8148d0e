// What MainTitle holds the first time it loads: the managers kept with DontDestroyTHis, their
// UI, and the prefabs, made in loops (what the scene and prefab files would hold).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.AI;
using DG.Tweening;

public static partial class Scenes
{
    /// <summary>
    /// UnitLayer goes on nexuses and enemy buildings, and GenAreaLayer on the deploy area.
    /// </summary>
    public const int UnitLayer = 8, GenAreaLayer = 10, GroundLayer = 13;
    /// <summary>
    /// This cache makes Art return the same Sprite each time for a given name. Persistent clears
    /// it.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>A blank placeholder for the art the scenes would reference.</summary>
    public static Sprite Art(string name)
    {
        // For example, two calls to Art("EffectOn") return the same object, and the first call
        // creates it.
        if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
        return s;
    }

    static GameObject Kept(string name)
    {
        // The fourth argument is true only for names ending in "Canvas": GameCanvas gets true and
        // Managers gets false.
        var go = Ui.Node(name, null, true, name.EndsWith("Canvas"));
        go.AddComponent<DontDestroyTHis>();
        return go;
    }

    static void Persistent()
    {
        // The cache is cleared so sprites from an earlier run are not reused after the engine
        // resets.
        sprites.Clear();
        var canvas = Kept("GameCanvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasScalerResolver>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1242, 2208);
        var managers = Kept("Managers");

        var game = Ui.Add<GameManager>(Ui.Node("GameManager", managers.transform, true, false), g => g.loopStageLevels = new[] { 0, 1 });
        var values = Ui.Add<ValueManager>(Ui.Node("ValueManager", managers.transform, true, false));
        var ui = Ui.Add<GameControllUIPanel>(Ui.Node("GameControllUIPanel", canvas.transform));
        var field = Ui.Add<FiledObjectManager>(Ui.Node("FiledObjectManager", managers.transform, true, false));
        Sounds(managers.transform);
        managers.AddComponent<IapManager>();
        var particles = ParticlePools(managers.transform);

        values.PriceBalanceValues = Balance.Prices();
        // Saver replaces every public IntSaver and BoolSaver field on the ValueManager, so it runs
        // before anything reads those fields.
        Saver(values);
        values.GemValues = new int[4];
        values.RewardEvent = new UnityEngine.Events.UnityEvent();

        TopBar(ui, values, canvas.transform);
        ui.myPowerInformations = Balance.Power();
        var pools = UnitPools(managers.transform, particles);
        // Curtains places its rects under ui.ControllerPanel, so it runs after Controller.
        // Settings runs after EndPanels because it needs the end panel.
        Controller(ui, pools, canvas.transform);
        game.stageEndPanel = EndPanels(ui, canvas.transform);
        ui.mySettingPlanel = Settings(ui, game.stageEndPanel, canvas.transform);
        ui.tutorialPanel = TutorialUi(canvas.transform);
        Curtains(ui, canvas.transform);
        Field(field, canvas.transform);
    }

    /// <summary>Gives every IntSaver and BoolSaver field its own key: the field's name.</summary>
    static void Saver(object owner)
    {
        // Only public instance fields are seen. A ValueManager field named X of type IntSaver gets
        // the key "X".
        foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType == typeof(IntSaver)) f.SetValue(owner, new IntSaver { SaveKeyName = f.Name });
            if (f.FieldType == typeof(BoolSaver)) f.SetValue(owner, new BoolSaver { SaveKeyName = f.Name });
        }
    }

    static void Sounds(Transform parent)
    {
        var sounds = Ui.Add<SoundManager>(Ui.Node("SoundManager", parent, true, false));
        // Every public AudioSource field gets its own source node, named after the field.
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            var source = Ui.Sound(f.Name, sounds.transform);
            // The chained assignment sets both flags: true for bgmSound and false for every other
            // sound.
            source.playOnAwake = source.loop = f.Name == "bgmSound"; // the music starts with the scene and loops
            f.SetValue(sounds, source);
        }
    }

    /// <summary>
    /// These pools are not kept on CommonParticleManager. They are returned so UnitPools can hand
    /// them to units.
    /// </summary>
    public class Particles
    {
        public ParticlePoolManager boom, poison, hit, meteor;
        public ProjecttilePoolManager missiles;
        public FireBallPoolManager fireBalls;
    }

    static T Pool<T>(string name, Transform parent) where T : Component => Ui.Add<T>(Ui.Node(name, parent, true, false));

    /// <summary>A pool of a particle prefab; a looping particle stays until its owner returns it.</summary>
    static ParticlePoolManager ParticlePool(string name, Transform parent, bool loop = false, float duration = 1f)
    {
        var pool = Pool<ParticlePoolManager>(name + "Pool", parent);
        var prefab = Prefab(name);
        // The pool and the prefab point at each other: the pool's poolObject is the
        // ParticleObject, and its myPoolManager is the pool.
        pool.poolObject = Ui.Add<ParticleObject>(prefab, p =>
        {
            p.myPoolManager = pool;
            p.myParticle = Ui.Add<ParticleSystem>(prefab, s => { s.loop = loop; s.duration = duration; s.playOnAwake = false; });
        });
        // The list starts empty.
        pool.poolList = new List<ParticleObject>();
        return pool;
    }

    public static GameObject Prefab(string name, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        Engine.MakePrefab(go);
        return go;
    }

    static Particles ParticlePools(Transform parent)
    {
        var root = Ui.Node("Particles", parent, true, false).transform;
        var c = Ui.Add<CommonParticleManager>(root.gameObject);
        var p = new Particles();
        c.YellowBoomEffect = ParticlePool("YellowBoom", root);
        // Stun, poison and the three buffs loop. The bursts are one-shot, and NexusBoom lasts 3
        // instead of the default 1.
        c.BlueStunEffect = ParticlePool("BlueStun", root, true);
        c.PoisonEffect = ParticlePool("Poison", root, true);
        c.BuffEffects = Enumerable.Range(0, 3).Select(i => ParticlePool("Buff" + i, root, true)).ToArray();
        c.NexusBoomEffect = ParticlePool("NexusBoom", root, false, 3f);
        p.boom = ParticlePool("Boom", root);
        p.poison = ParticlePool("PoisonBoom", root);
        p.hit = ParticlePool("StunHit", root);
        p.meteor = ParticlePool("MeteorBoom", root);

        c.damageFontPoolManager = Pool<DamageFontPoolManager>("DamageFontPool", root);
        var font = Prefab("DamageFont");
        Ui.Add<DamageFont>(font, d => { d.myPoolManager = c.damageFontPoolManager; d.myText = font.AddComponent<Text>(); });
        // The pool's template is the DamageFont component on the prefab, whose Text shows the
        // number.
        c.damageFontPoolManager.poolObject = font.GetComponent<DamageFont>();
        c.damageFontPoolManager.poolList = new List<DamageFont>();

        p.missiles = Pool<ProjecttilePoolManager>("MissilePool", root);
        p.missiles.poolObject = Ui.Add<Projecttile>(Prefab("Missile"), m => m.myPoolManager = p.missiles);
        p.missiles.poolList = new List<Projecttile>();
        p.fireBalls = Pool<FireBallPoolManager>("FireBallPool", root);
        p.fireBalls.poolObject = Ui.Add<FireBall>(Prefab("FireBall"), f => f.myFireBallPoolManager = p.fireBalls);
        p.fireBalls.poolList = new List<FireBall>();
        return p;
    }

    static void TopBar(GameControllUIPanel ui, ValueManager values, Transform canvas)
    {
        ui.SettingTrf = Ui.Rect("SettingBar", canvas);
        ui.SettingButton = (RectTransform)Ui.Button("SettingButton", ui.SettingTrf, ui.SettingPanelOnOff).transform;
        ui.CoinTrf = Ui.Rect("CoinBar", canvas);
        ui.CoinTrf.sizeDelta = new Vector2(300, 90);
        values.MoneyText = Ui.Text("Money", ui.CoinTrf);
        values.BoltIconTrf = Ui.Rect("CoinIcon", ui.CoinTrf);
        // Eight bolt rects are made under the canvas, not under the coin bar.
        values.Bolts = Enumerable.Range(0, 8).Select(i => Ui.Rect("Bolt" + i, canvas, false)).ToArray();
    }

    static void Curtains(GameControllUIPanel ui, Transform canvas)
    {
        ui.LeftCutton = Ui.Rect("CurtainLeft", ui.ControllerPanel.transform, false);
        // 621 is half the 1242 canvas width, so the two curtains start mirrored at ±621.
        ui.LeftCutton.anchoredPosition = Vector2.left * 621;
        ui.RightCutton = Ui.Rect("CurtainRight", ui.ControllerPanel.transform, false);
        ui.RightCutton.anchoredPosition = Vector2.right * 621;
        ui.BT = Ui.Node("CurtainLogo", ui.LeftCutton, false);
        ui.TS = Ui.Node("CurtainTitle", ui.RightCutton, false);
        ui.TouchLockPanel = Ui.Image("TouchLock", canvas, false).gameObject;
        // The eventSystem field is set by name through SetField, not by direct assignment like the
        // other fields.
        SetField(ui, "eventSystem", canvas.gameObject.AddComponent<EventSystem>());
    }
}
