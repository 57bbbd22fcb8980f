/*
 * Builds the game's scenes in code: Register fills SceneManager.builders so that a build index
 * picks a builder, and each builder creates the objects and sets their fields. Stages 1 and 2
 * share one builder and differ only in the exit trigger. Obj, Fighter, Toaster and Screen are the
 * shared constructors. The stub wakes components as soon as they are added to an active object, so
 * creation order and the active flag decide when each Awake runs.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's scene files: each builder lays out a scene with its fields set as the
/// inspector would. Sprites and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are used both as object layers and, shifted, as masks: 1 &lt;&lt; EnemyLayer is 512
    /// and 1 &lt;&lt; PlayerLayer is 256.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9;

    /// <summary>Build index 0 is the menu; 1 and 2 are stages.</summary>
    public static void Register()
    {
        // Clearing first keeps a second call from appending builders and shifting the build
        // indices.
        SceneManager.builders.Clear();
        SceneManager.builders.AddRange(new System.Action[] { BuildMenu, BuildStage, BuildStage });
    }

    static void BuildMenu() => Obj("Menu", 0, 0).AddComponent<Menu>();

    static void BuildStage()
    {
        Obj("AudioManager", 0, 0).AddComponent<AudioManager>().sounds = Enumerable.Range(0, 17)
            .Select(i => new AudioSound { clip = new AudioClip { name = "sound " + i }, volume = 1 }).ToArray();

        var player = Fighter<PlayerController, PlayerData>("Player", 0, -2, PlayerLayer, EnemyLayer, true);
        player.gameObject.tag = "Player";
        player.jumpForce = 8;
        player.gravity = 20;
        player.attackDistance = 1;
        player.repairMask = 1 << EnemyLayer;
        // Fighter has already added four children, so UltPoint becomes child 4 and AttackPoint
        // stays child 0.
        player.ultPoint = Obj("UltPoint", 0, 0, player.gameObject).transform;
        player.ultRange = 2.5f;
        player.GetComponent<Animator>().events["Attack"] = new[] { "Hitbox", "PlayWrenchSound" };
        player.GetComponent<Animator>().events["Ultimate"] = new[] { "HitboxUltimate", "PlayTornadoSound" };
        var data = player.GetComponent<PlayerData>();
        data.repairRate = 3;
        data.maxSpecial = 100;
        data.specialRegenRate = 25;

        var cloud = Obj("RepairCloud", 0.5f, -1.5f);
        cloud.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        player.cloud = cloud.AddComponent<CloudManager>();
        cloud.AddComponent<FollowTarget>().target = player.transform;

        var hud = Obj("HUD", 0, 0);
        Obj("GO", 0, 3, hud).AddComponent<Image>();
        var hideUI = Obj("HideUI", 0, 0, hud);
        foreach (string slider in new[] { "HP", "Special" })
        {
            var o = Obj(slider, 0, 0, hideUI);
            o.AddComponent<Slider>().value = slider == "HP" ? 1 : 0;
            o.AddComponent<SliderHandler>();
        }
        // Built inactive: GameObject.Find cannot see it, so Program's reset click is refused, and
        // its ResetLevel gets no Awake until it is activated.
        var showButton = Obj("ShowButton", 0, 0, hud, false);
        showButton.AddComponent<ResetLevel>();
        var endMenu = Obj("EndMenuScript", 0, 0, hud).AddComponent<EndMenuScript>();
        endMenu.HideUI = hideUI;
        endMenu.ShowButton = showButton;
        endMenu.deadScreen = Screen("DeadScreen", hud);
        endMenu.endScreen = Screen("EndScreen", hud);

        var camera = Obj("VirtualCamera", 0, 0);
        camera.AddComponent<CinemachineVirtualCamera>().Follow = player.transform;
        camera.AddComponent<LockCameraY>();
        camera.AddComponent<CinemachineConfiner>();

        var background = Obj("Background", 0, 0);
        background.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "background", bounds = new Bounds(new Vector3(0, 0), new Vector3(60, 10)) };
        var parallax = background.AddComponent<Parallax>();
        parallax.camera = camera;
        parallax.parallaxEffect = 0.5f;
        var crate = Obj("Crate", 3, -1.5f);
        crate.AddComponent<SpriteRenderer>();
        crate.AddComponent<SortingScript>();

        // Only the tutorial toaster starts active. Toaster2 and the shooter are built inactive, so
        // they take no part in frames, overlaps or Find until something activates them.
        var tutorial = Toaster<ToasterNPC>("Toaster", 5, -2, true);
        var tip = tutorial.gameObject.AddComponent<TutorialToster>();
        tip.renderer = Obj("Bubble", 0, 1.5f, tutorial.gameObject).AddComponent<SpriteRenderer>();
        tip.renderer.sprite = new Sprite { name = "bubble: hit it, then repair it" };
        tip.secondBubble = new Sprite { name = "bubble: a friend" };
        var shooter = Toaster<LongRangeNPC>("LongRangeToaster", 20, -3, false);
        shooter.attackRange = 8;
        shooter.movementSpeed = new Vector2(2, 0.5f);
        shooter.GetComponent<Animator>().events["Attack"] = new[] { "SpawnProjectile", "PlayVacuumSound" };
        // Kept inactive and unparented as a template; Instantiate copies it with its components,
        // and the copy comes out active.
        shooter.projectile = Obj("Projectile", 0, 0, null, false);
        shooter.projectile.AddComponent<CircleCollider2D>().radius = 0.2f;
        shooter.projectile.AddComponent<Projectile>().speed = 0.1f;

        var level = Obj("LevelData", 0, 0).AddComponent<LevelData>();
        level.targets = new List<Character> { tutorial, Toaster<ToasterNPC>("Toaster2", 16, -1.5f, false), shooter };
        level.waveTargetCount = new List<int> { 1, 2, 0 };
        // Three camera areas with right edges at 6, 22 and 40.
        level.confiners = new[] { 6f, 22, 40 }.Select(right => Area(right)).ToList();

        var exit = Obj("Exit", 30, -2.25f);
        exit.AddComponent<CircleCollider2D>().radius = 3;
        // The same builder serves indices 1 and 2: the first stage's exit gets ExitStageTrigger
        // and the second's gets EndGameTrigger.
        if (SceneManager.GetActiveScene().buildIndex == 1)
            exit.AddComponent<ExitStageTrigger>();
        else
            exit.AddComponent<EndGameTrigger>();
    }

    /// <summary>
    /// The parent is set before the position, so x and y are relative to the parent. SetActive then
    /// wakes an active object at once, while an inactive one waits for a later activation.
    /// </summary>
    static GameObject Obj(string name, float x, float y, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y);
        g.SetActive(active);
        return g;
    }

    /// <summary>A character with its attack point as child 0, its shadow, stars and hearts.</summary>
    static T Fighter<T, D>(string name, float x, float y, int layer, int enemyLayer, bool active) where T : Character, new() where D : CharacterData, new()
    {
        var g = Obj(name, x, y, null, active);
        g.layer = layer;
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        g.AddComponent<CircleCollider2D>();
        // On an active object each AddComponent wakes it, so this data component's Awake, if any,
        // runs before maxHp, attackDamage and maxRepair are set below. On an inactive object every
        // Awake waits for activation.
        var data = g.AddComponent<D>();
        data.maxHp = 100;
        data.attackDamage = 10;
        data.maxRepair = 4;
        var c = g.AddComponent<T>();
        // AttackPoint is the first child, index 0, to the left of the body at -0.6.
        Obj("AttackPoint", -0.6f, 0, g);
        c.shadowSprite = Obj("Shadow", 0, 0, g);
        c.starParticles = Obj("Stars", 0, 1, g, false);
        c.heartParticles = Obj("Hearts", 0, 1, g, false);
        c.topMapBorderY = -0.5f;
        c.bottomMapBorderY = -4;
        c.movementSpeed = new Vector2(4, 2);
        c.attackDistance = 0.8f;
        // The player passes layer 9 and gets mask 512; toasters pass layer 8 and get mask 256.
        c.enemyMask = 1 << enemyLayer;
        return c;
    }

    static T Toaster<T>(string name, float x, float y, bool active) where T : ToasterNPC, new()
    {
        // Toasters sit on the enemy layer and aim at the player layer, using the base
        // CharacterData.
        var t = Fighter<T, CharacterData>(name, x, y, EnemyLayer, PlayerLayer, active);
        t.GetComponent<CharacterData>().maxHp = 20;
        t.GetComponent<CharacterData>().attackDamage = 5;
        t.movementSpeed = new Vector2(2, 1);
        t.attackRange = 1.2f;
        t.attackDelay = 2;
        t.GetComponent<Animator>().events["Attack"] = new[] { "Hitbox", "PlayToasterSound" };
        return t;
    }

    static GameObject Screen(string name, GameObject hud)
    {
        // The screen starts inactive with alpha 0, so Program's status lists it only once it is
        // activated.
        var screen = Obj(name, 0, 0, hud, false);
        screen.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        return screen;
    }

    /// <summary>A camera area from x -5 to right; points[3] is its right edge.</summary>
    static PolygonCollider2D Area(float right)
    {
        // The area object sits at the origin, so its points are already world coordinates when the
        // confiner adds its position.
        var area = Obj("CameraArea", 0, 0).AddComponent<PolygonCollider2D>();
        // The points run top-left, bottom-left, bottom-right, top-right; for right 22 the box
        // spans x -5 to 22 and y -5 to 3.
        area.points = new[] { new Vector2(-5, 3), new Vector2(-5, -5), new Vector2(right, -5), new Vector2(right, 3) };
        return area;
    }
}
