using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, with the components and fields wired as the engine's scenes
/// would hold them. Art is a blank placeholder; sounds are clips named after KingAudio's fields.
/// A level is a grid of 20 by 15 unit screens whose top left corner is the origin.
/// </summary>
public static class Scenes
{
    public const int SolidLayer = 8;
    public const int PlayerLayer = 9;
    public const int ScientistLayer = 10;
    public const int CoverLayer = 11;
    public const int BossLayer = 12;
    public const int MissileLayer = 13;
    public const int InteractableLayer = 16;

    public static void Register()
    {
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Level1", Game);
        Resources.Register("Prefabs/FX/SizzleFX", Fx("SizzleFX"));
    }

    static void Menu()
    {
        var menu = new GameObject("Menu");
        var start = menu.AddComponent<StartGameFromMenui>();
        start.Source = menu.AddComponent<AudioSource>();
        start.StartSound = new AudioClip { name = "Start" };
        menu.AddComponent<Animator>().AddClip(Clip("Started", 0.5f, "Begin"), "Started");
        Chain("MenuTentacle", null, -3, 0, Make("MenuTentacleEnd", null, 3, 0).transform);
    }

    /// <summary>
    /// The game scene: its sounds, its levels in play order and the transitions between them.
    /// </summary>
    static void Game()
    {
        var audio = new GameObject("KingAudio");
        audio.AddComponent<AudioSource>();
        var king = audio.AddComponent<KingAudio>();
        foreach(var field in typeof(KingAudio).GetFields().Where(_f => _f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(king, new AudioClip { name = field.Name });
        }
        LaserShotComponent shot = Prefab(new GameObject("LaserShot")).AddComponent<LaserShotComponent>();
        shot.HitMask = Mask(SolidLayer, PlayerLayer, CoverLayer);
        shot.FXDestroy = Fx("LaserShotFX");
        new GameObject("GameLogic").AddComponent<GameLogic>().Levels = new[] { Prefab(Level1(shot)), Prefab(Level2(shot)), Prefab(Level3()) };
        var transition = new GameObject("Transitionaliser");
        var animation = transition.AddComponent<Animation>();
        animation.AddClip(Clip("TransitionIn", 0.5f, "TransitionInComplete"), "TransitionIn");
        animation.AddClip(Clip("TransitionOut", 0.5f, "TransitionOutComplete"), "TransitionOut");
        transition.AddComponent<Transitionaliser>();
    }

    static GameObject Level1(LaserShotComponent _shot)
    {
        Transform level = Room("Level 1", 2);
        Player(level, 3, -10, 2);
        Scientist(level, 10, -13.4f);
        Scientist(level, 30, -13.4f);

        var turret = Make("LaserTurret", level, 20, -1.6f).AddComponent<LaserTurretComponent>();
        turret.Base = Make("Base", turret.transform, 20, -1.6f).transform;
        turret.Turret = Make("Head", turret.transform, 20, -1.6f).transform;
        turret.Turret.gameObject.layer = SolidLayer;
        turret.Turret.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
        turret.LaserShotPrefab = _shot;
        turret.LaserShotFlareFX = Fx("LaserShotFlareFX");
        turret.HitFX = Fx("TurretHitFX");
        turret.KilledFX = Fx("TurretKilledFX");
        turret.ScanRadius = 4;

        foreach(float x in new[] { 24.5f, 25.5f })
        {
            var box = Box("ExplosiveBox", level, x, -13.5f, 1, 1, SolidLayer, "Explosive");
            box.AddComponent<SpriteRenderer>();
            var explosive = box.AddComponent<ExplosiveBox>();
            explosive.ExplodeFX = Fx("ExplodeFX");
            explosive.BitsFX = Fx("BitsFX");
            explosive.Hitmask = 1 << SolidLayer;
        }
        Box("DestroyableWall", level, 26.5f, -12.5f, 1, 3, SolidLayer, "DestroyableWall");

        Box("Spikes", level, 3, -6.5f, 2, 0.5f, SolidLayer, "Deathwall");
        Box("Deathwall", level, 34, -3, 2, 2, InteractableLayer, "Deathwall").GetComponent<BoxCollider2D>().isTrigger = true;
        var crate = Box("Crate", level, 34, -4.3f, 0.8f, 0.8f, 0, "Untagged");
        crate.AddComponent<Rigidbody2D>();
        crate.AddComponent<Sizzlable>();
        var pusher = Box("ForcePusher", level, 14, -6, 2, 2, InteractableLayer, "Untagged");
        pusher.GetComponent<BoxCollider2D>().isTrigger = true;
        pusher.AddComponent<ForcePusher>();
        var writher = Make("Writher", level, 6, -3);
        writher.AddComponent<Rigidbody2D>();
        writher.AddComponent<Writher>();
        var background = Make("Background", level, 20, -7.5f);
        background.AddComponent<MeshRenderer>();
        background.AddComponent<MatScroller>();

        var exit = Make("TeleporterOut", level, 37, -10.75f);
        exit.AddComponent<Animator>();
        exit.AddComponent<TeleporterOutComponent>();
        return level.gameObject;
    }

    /// <summary>
    /// The boss's room. The cover stops lasers only: missiles and the tentacle pass it.
    /// </summary>
    static GameObject Level2(LaserShotComponent _shot)
    {
        Transform level = Room("Level 2", 1);
        Player(level, 3, -7.5f, 1);
        Box("Cover", level, 5, -7.5f, 0.5f, 4, CoverLayer, "Untagged");

        var boss = Make("Boss", level, 16, -7.5f);
        boss.layer = BossLayer;
        boss.AddComponent<CircleCollider2D>().radius = 1.2f;
        var logic = boss.AddComponent<BossLogic>();
        logic.HeadRenderer = boss.AddComponent<SpriteRenderer>();
        logic.Gun = Make("Gun", boss.transform, 14.5f, -7.5f).transform;
        logic.GunRenderer = logic.Gun.gameObject.AddComponent<SpriteRenderer>();
        logic.MissileChargeFX = Make("MissileCharge", logic.Gun, 13.5f, -7.5f).AddComponent<SpriteRenderer>();
        logic.LaserShotPrefab = _shot;
        logic.LaserShotFlareFX = Fx("LaserShotFlareFX");
        logic.MissileFireFX = Fx("MissileFireFX");
        logic.BossExplodeFX = Fx("BossExplodeFX");

        var missile = new GameObject("BossMissile");
        missile.layer = MissileLayer;
        missile.AddComponent<CircleCollider2D>().radius = 0.3f;
        logic.MissilePrefab = missile.AddComponent<BossMissile>();
        logic.MissilePrefab.SparkFX = Fx("SparkFX");
        logic.MissilePrefab.DestroyFX = Fx("MissileDestroyFX");
        logic.MissilePrefab.HitMask = Mask(SolidLayer, PlayerLayer);
        logic.MissilePrefab.HitMaskFlipped = Mask(SolidLayer, BossLayer);
        Prefab(missile);

        Chain("BossChain", boss.transform, 15, -6.5f, Make("BossChainEnd", level, 12, -1).transform);
        Chain("BossChain", boss.transform, 17, -6.5f, Make("BossChainEnd", level, 19, -1).transform);
        return level.gameObject;
    }

    /// <summary>
    /// The final report.
    /// </summary>
    static GameObject Level3()
    {
        var level = new GameObject("Level 3");
        var end = Make("ReportEnd", level.transform, 0, -2).AddComponent<Text>();
        end.text = "THE END";
        end.enabled = false;
        var report = Make("Report", level.transform, 0, 0);
        report.AddComponent<Text>();
        report.AddComponent<FinalText>().MakeVisibleAtEnd = end;
        return level;
    }

    /// <summary>
    /// Floor, ceiling and walls around a row of screens.
    /// </summary>
    static Transform Room(string _name, int _screens)
    {
        Transform level = new GameObject(_name).transform;
        float width = 20 * _screens;
        Box("Floor", level, width / 2, -14.5f, width, 1, SolidLayer, "Untagged");
        Box("Ceiling", level, width / 2, -0.5f, width, 1, SolidLayer, "Untagged");
        Box("Wall", level, 0.5f, -7.5f, 1, 15, SolidLayer, "Untagged");
        Box("Wall", level, width - 0.5f, -7.5f, 1, 15, SolidLayer, "Untagged");
        return level;
    }

    /// <summary>
    /// The player with its tentacle, and its camera, which tracks it over the level's screens.
    /// </summary>
    static void Player(Transform _level, float _x, float _y, int _screens)
    {
        Make("TeleporterIn", _level, _x, _y).AddComponent<TeleporterInComponent>();
        var player = Box("Player", _level, _x, _y, 0.8f, 0.8f, PlayerLayer, "Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CharacterController2D>().platformMask = 1 << SolidLayer;
        var movement = player.AddComponent<PlayerMovement>();
        movement.Head = Make("Head", player.transform, _x, _y).transform;
        movement.HeadSprite = movement.Head.gameObject.AddComponent<SpriteRenderer>();
        movement.NormalHeadSprite = new Sprite { name = "Head" };
        movement.MouthOpenHeadSprite = new Sprite { name = "HeadMouthOpen" };
        movement.LatchAnchor = Make("LatchAnchor", _level, _x, _y);
        movement.LatchChain = Chain("Tentacle", _level, _x, _y, movement.LatchAnchor.transform);
        movement.SolidLayers = Mask(SolidLayer, ScientistLayer, MissileLayer);
        movement.CrunchFX = Fx("CrunchFX");

        var camera = Make("Camera", _level, 10, -7.5f);
        camera.transform.position += Vector3.back * 10;
        camera.tag = "MainCamera";
        movement.InputCamera = camera.AddComponent<Camera>();
        var tracker = camera.AddComponent<Tracker>();
        tracker.Target = player.transform;
        tracker.CurrentScreenWidth = _screens;
    }

    static void Scientist(Transform _level, float _x, float _y)
    {
        var scientist = Box("Scientist", _level, _x, _y, 0.6f, 1, ScientistLayer, "Untagged");
        scientist.AddComponent<CharacterController2D>().platformMask = 1 << SolidLayer;
        Make("Body", scientist.transform, _x, _y).AddComponent<Animator>();
        scientist.AddComponent<Scientist>().AlarmSprite = Make("Alarm", scientist.transform, _x, _y + 1).AddComponent<SpriteRenderer>();
    }

    static JamChain Chain(string _name, Transform _parent, float _x, float _y, Transform _end)
    {
        var chain = Make(_name, _parent, _x, _y);
        chain.AddComponent<LineRenderer>();
        var jamChain = chain.AddComponent<JamChain>();
        jamChain.End = _end;
        chain.AddComponent<TentacleRenderer>();
        return jamChain;
    }

    static GameObject Make(string _name, Transform _parent, float _x, float _y)
    {
        var made = new GameObject(_name);
        made.transform.parent = _parent;
        made.transform.position = new Vector3(_x, _y);
        return made;
    }

    static GameObject Box(string _name, Transform _parent, float _x, float _y, float _width, float _height, int _layer, string _tag)
    {
        var box = Make(_name, _parent, _x, _y);
        box.layer = _layer;
        box.tag = _tag;
        box.AddComponent<BoxCollider2D>().size = new Vector2(_width, _height);
        return box;
    }

    static GameObject Prefab(GameObject _object)
    {
        Engine.MakePrefab(_object);
        return _object;
    }

    static GameObject Fx(string _name)
    {
        return Prefab(new GameObject(_name));
    }

    static AnimationClip Clip(string _name, float _length, string _event)
    {
        return new AnimationClip { name = _name, length = _length, events = new[] { new AnimationEvent { time = _length, functionName = _event } } };
    }

    static int Mask(params int[] _layers)
    {
        return _layers.Sum(_layer => 1 << _layer);
    }
}
