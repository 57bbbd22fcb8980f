/*
 * Drives the scenes frame by frame: each test registers the scene builders, queues a load, steps
 * Engine.Frame with the keys held for that frame, and then reads positions, components and printed
 * text. The active scene, the object list, Character.maxPositiveX, AudioManager.Instance and the
 * console writer are all static, so the assembly attribute turns off parallel runs, and every test
 * here starts with Load to rebuild a scene. Sounds are checked through Capture, because the audio
 * stub prints each clip it plays instead of sounding it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the example's scenes and the scripts, as the start runs them.</summary>
public class Jobs
{
    /// <summary>
    /// LoadScene only queues the index. The first Frame swaps the scene in at its end, and the
    /// second lets the new scene run once before the player is looked up. A scene with no Player
    /// gives null.
    /// </summary>
    internal static PlayerController Load(int scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
        return GameObject.Find("Player")?.GetComponent<PlayerController>();
    }

    /// <summary>
    /// Every one of the frames gets the same held keys; with no keys given, nothing is pressed.
    /// </summary>
    internal static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(keys);
    }

    internal static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Console.Out stays on this writer until the next Capture, so only text written after the call
    /// is in it; AudioSource.Play writes "sound: " and the clip name there.
    /// </summary>
    internal static StringWriter Capture()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    /// <summary>The README's input: walk to the tutorial toaster and attack until it is knocked out.</summary>
    internal static ToasterNPC KnockOutToaster()
    {
        // Forty-five frames of the right arrow bring the player from the start to the toaster, and
        // 180 frames of L are enough to knock it out.
        var toaster = Find<ToasterNPC>("Toaster");
        Run(45, KeyCode.RightArrow);
        Run(180, KeyCode.L);
        return toaster;
    }

    internal static LevelData ClearWaves()
    {
        // The frame after the first repair lets the level see the first wave cleared and wake the
        // next one before the remaining targets are repaired. The last frame lets the level see
        // those repairs too; the tests then expect the border to open and the exit to work.
        var level = Find<LevelData>("LevelData");
        level.targets[0].Repair();
        Engine.Frame();
        level.targets[1].Repair();
        level.targets[2].Repair();
        Engine.Frame();
        return level;
    }

    [Fact]
    public void MenuStartsANewGameOrQuits()
    {
        Load(0);
        // The frame gives the queued load its end-of-frame step before scene 1 is checked.
        Find<Menu>("Menu").StartNewGame();
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Player"));
        Load(0);
        Find<Menu>("Menu").QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ArrowKeysWalkInsideTheBoundsAndTurnTheFacing()
    {
        PlayerController player = Load(1);
        // The toaster is switched off so that only the arrow keys move the player.
        GameObject.Find("Toaster").SetActive(false);
        // 150 frames are more than enough to reach the right border at x 6 on the floor at y -2,
        // and facing right shows as a localScale.x of -1. Vector2 equality is exact, so the clamp
        // must land on the border value itself.
        Run(150, KeyCode.RightArrow);
        Assert.Equal(new Vector2(6, -2), (Vector2)player.transform.position);
        Assert.Equal(-1, player.transform.localScale.x);
        // Up stops at y -0.5. Left with down held together ends in the corner (-9, -4), facing
        // left again with a localScale.x of 1.
        Run(150, KeyCode.UpArrow);
        Assert.Equal(-0.5f, player.transform.position.y);
        Run(300, KeyCode.LeftArrow, KeyCode.DownArrow);
        Assert.Equal(new Vector2(-9, -4), (Vector2)player.transform.position);
        Assert.Equal(1, player.transform.localScale.x);
    }

    [Fact]
    public void JumpRisesAndFallsBackWithTheShadowOnTheFloor()
    {
        PlayerController player = Load(1);
        GameObject.Find("Toaster").SetActive(false);
        // After 20 frames of J the player is above y -1 while the shadow stays on the floor at -2.
        // Sixty more frames end the jump, back in the normal state and at most 0.2 below the
        // floor.
        Run(20, KeyCode.J);
        Assert.True(player.transform.position.y > -1);
        Assert.Equal(-2, player.shadowSprite.transform.position.y);
        Run(60, KeyCode.J);
        Assert.Equal(Character.PlayerState.normal, player.state);
        Assert.InRange(player.transform.position.y, -2.2f, -2);
    }

    [Fact]
    public void AttackHurtsStunsAndPushesBackThenKnocksOut()
    {
        Load(1);
        var toaster = Find<ToasterNPC>("Toaster");
        Run(45, KeyCode.RightArrow);
        // Stops at the first frame in which the toaster's HP leaves its full 20, so the checks
        // below see one hit: 10 HP gone, a stun above 0.4 and a pushback of at least 1.2.
        for (int i = 0; i < 120 && toaster.GetComponent<CharacterData>().currentHp == 20; i++)
            Engine.Frame(KeyCode.L);
        Assert.Equal(10, toaster.GetComponent<CharacterData>().currentHp);
        Assert.True(toaster.currentStun > 0.4f);
        Assert.True(toaster.currentPushback >= 1.2f);
        // 180 more frames of attack knock it out, with a stun of between 0.1 and 5 left.
        Run(180, KeyCode.L);
        Assert.True(toaster.deadStunned);
        Assert.InRange(toaster.currentStun, 0.1f, 5);
    }

    [Fact]
    public void RepairTurnsAKnockedOutMachineIntoAFriend()
    {
        Load(1);
        // Capture comes after Load, so the scene's start-up sounds are not in the output.
        StringWriter output = Capture();
        ToasterNPC toaster = KnockOutToaster();
        // Holding K next to the knocked-out toaster shows the repair cloud within 40 frames and
        // ends the repair within 140 more. The toaster is then no longer evil, is on layer 11,
        // shows its hearts, plays "sound 2" and shows the friend bubble.
        Run(40, KeyCode.K, KeyCode.RightArrow);
        Assert.True(Find<SpriteRenderer>("RepairCloud").color.a > 0);
        Run(140, KeyCode.K, KeyCode.RightArrow);
        Assert.False(toaster.evil);
        Assert.Equal(11, toaster.gameObject.layer);
        Assert.True(toaster.heartParticles.activeSelf);
        Assert.Contains("sound: sound 2", output.ToString());
        Assert.Equal("bubble: a friend", Find<SpriteRenderer>("Bubble").sprite.name);
        // 320 idle frames remove the bubble, and the toaster stays within 3 of x 6.
        Run(320);
        Assert.Null(GameObject.Find("Bubble"));
        Assert.True(Mathf.Abs(toaster.transform.position.x - 6) <= 3);
    }

    [Fact]
    public void UltimateFiresWithAFullMeterForDoubleDamageAndEmptiesIt()
    {
        PlayerController player = Load(1);
        var toaster = Find<ToasterNPC>("Toaster");
        Run(240);
        Assert.Equal(1, Find<Slider>("Special").value, 2);
        for (int i = 0; i < 120 && !toaster.deadStunned; i++)
            Engine.Frame(KeyCode.I);
        Assert.True(toaster.deadStunned);
        Assert.True(player.GetComponent<PlayerData>().currentSpecial < 1);
        Assert.True(Find<Slider>("Special").value < 0.01f);
    }

    [Fact]
    public void EnemiesCloseInAndAttackAndTheLongRangeOneShoots()
    {
        PlayerController player = Load(1);
        // With the toaster left on, 300 idle frames are enough for it to hit the player, and the
        // HP slider falls below 1.
        Run(300);
        Assert.True(player.GetComponent<CharacterData>().currentHp < 100);
        Assert.True(Find<Slider>("HP").value < 1);

        // The second Load rebuilds scene 1. One repair and a frame wake the next wave; its
        // Toaster2 is switched off, so only the long-range toaster, moved to x 8 at y -2, can hurt
        // the player.
        player = Load(1);
        GameObject.Find("Toaster").SetActive(false);
        Find<LevelData>("LevelData").targets[0].Repair();
        Engine.Frame();
        GameObject.Find("Toaster2").SetActive(false);
        var shooter = Find<LongRangeNPC>("LongRangeToaster");
        shooter.transform.position = new Vector3(8, -2);
        var data = player.GetComponent<CharacterData>();
        // Waits up to 600 frames for the first hit. One shot takes 10 of the 100 HP, leaves a stun
        // between 0.9 and 1, and leaves no projectile in the scene.
        for (int i = 0; i < 600 && data.currentHp == 100; i++)
            Engine.Frame();
        Assert.Equal(90, data.currentHp);
        Assert.InRange(player.currentStun, 0.9f, 1);
        Assert.Null(GameObject.Find("Projectile(Clone)"));
    }

    [Fact]
    public void PlayerDeathShowsTheDeadScreenAndResetReloadsTheStage()
    {
        PlayerController player = Load(1);
        StringWriter output = Capture();
        // 100 damage empties the player's 100 HP. The right arrow is then held for 30 frames, yet
        // x stays at the start's 0, and over 60 more frames the toaster does not move.
        player.TakeDamage(100);
        Run(30, KeyCode.RightArrow);
        Assert.Contains("You died", output.ToString());
        Assert.Equal(1, Find<SpriteRenderer>("DeadScreen").color.a);
        Assert.Null(GameObject.Find("HideUI"));
        Assert.Equal(0, player.transform.position.x);
        Vector3 toaster = GameObject.Find("Toaster").transform.position;
        Run(60);
        Assert.Equal(toaster, GameObject.Find("Toaster").transform.position);
        // The first frame carries out the queued reload and the second runs it; the rebuilt player
        // has full HP and no dead screen.
        Find<ResetLevel>("ShowButton").Reset();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(100, Find<PlayerData>("Player").currentHp);
        Assert.Null(GameObject.Find("DeadScreen"));
    }

    [Fact]
    public void ClearedWaveOpensTheNextAreaAndWakesTheNextWave()
    {
        Load(1);
        StringWriter output = Capture();
        // Before the first toaster is repaired, the right border is 6 and the second wave is not
        // in the scene.
        Assert.Equal(6, Character.maxPositiveX);
        Assert.Null(GameObject.Find("Toaster2"));
        ToasterNPC toaster = KnockOutToaster();
        // Repairs until the toaster is no longer evil, for at most 180 frames. Clearing that wave
        // moves the border to 22, brings in Toaster2, the long-range toaster and GO, and plays
        // "sound 11".
        for (int i = 0; i < 180 && toaster.evil; i++)
            Engine.Frame(KeyCode.K, KeyCode.RightArrow);
        Assert.Equal(22, Character.maxPositiveX);
        Assert.NotNull(GameObject.Find("Toaster2"));
        Assert.NotNull(GameObject.Find("LongRangeToaster"));
        Assert.NotNull(GameObject.Find("GO"));
        Assert.Contains("sound: sound 11", output.ToString());
        // After the remaining waves are cleared, two frames lift the border to 10000, and none of
        // the captured text may contain "Exception".
        ClearWaves();
        Run(2);
        Assert.Equal(10000, Character.maxPositiveX);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void ExitTriggerWalksThePlayerOnThenLoadsTheNextStage()
    {
        PlayerController player = Load(1);
        ClearWaves();
        StringWriter output = Capture();
        // At x 27, past the cleared waves, one frame takes control away. 250 more frames walk the
        // player past x 40 while still in scene 1, and within 60 after that scene 2 is active.
        player.transform.position = new Vector3(27, -2);
        Engine.Frame();
        Assert.False(player.control);
        Run(250);
        Assert.True(player.transform.position.x > 40);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Run(60);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Engine.Frame();
        // Carriage returns are removed so that the line end matches whatever newline the console
        // writes.
        Assert.Contains("sound: sound 1\n", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void EndTriggerWalksThePlayerOnAndFadesTheEndScreenIn()
    {
        PlayerController player = Load(2);
        ClearWaves();
        // The same spot on stage 2 sets off the end: within 30 frames control is gone, the end
        // screen is fully shown, HideUI is gone, ShowButton is present and the player is past x
        // 28.
        player.transform.position = new Vector3(27, -2);
        Run(30);
        Assert.False(player.control);
        Assert.Equal(1, Find<SpriteRenderer>("EndScreen").color.a);
        Assert.Null(GameObject.Find("HideUI"));
        Assert.NotNull(GameObject.Find("ShowButton"));
        Assert.True(player.transform.position.x > 28);
    }

    [Fact]
    public void CameraFollowsInsideTheAreaAndTheSceneDrawsInOrder()
    {
        PlayerController player = Load(1);
        GameObject.Find("Toaster").SetActive(false);
        Transform camera = GameObject.Find("VirtualCamera").transform;
        // Inside the area the camera follows the player's x at y 0 and z -10. When the player
        // stops at the left border, x -9, the camera stops at -5, and a frame later the background
        // sits at -2.5, half the camera's x.
        Run(30, KeyCode.RightArrow, KeyCode.UpArrow);
        Assert.Equal(new Vector3(player.transform.position.x, 0, -10), camera.position);
        Run(300, KeyCode.LeftArrow);
        Assert.Equal(-9, player.transform.position.x);
        Assert.Equal(-5, camera.position.x);
        Engine.Frame();
        Assert.Equal(-2.5f, GameObject.Find("Background").transform.position.x);
        // Thirty frames of up leave the player at y -1, where its sorting order is 100 against the
        // crate's 150; the repair cloud sits 0.5 right of and above the player.
        Assert.Equal(-1, player.transform.position.y, 4);
        Assert.Equal(100, player.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(150, Find<SpriteRenderer>("Crate").sortingOrder);
        Assert.Equal(new Vector2(0.5f, 0.5f), (Vector2)(GameObject.Find("RepairCloud").transform.position - player.transform.position));
    }

    [Fact]
    public void OneAudioManagerLivesOnAndPlaysByIndex()
    {
        Load(1);
        // The manager from stage 1 is still the instance after stage 2 loads, and it is the only
        // one; that load plays "sound 1". Knocking out the toaster plays one of sounds 4 to 8 and
        // also sound 15.
        AudioManager audio = AudioManager.Instance;
        StringWriter output = Capture();
        Load(2);
        Assert.Same(audio, AudioManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
        Assert.Contains("sound: sound 1\n", output.ToString().Replace("\r", ""));
        KnockOutToaster();
        Assert.Matches("sound: sound [4-8]", output.ToString());
        Assert.Contains("sound: sound 15", output.ToString());
    }
}
