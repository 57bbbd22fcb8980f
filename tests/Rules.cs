/*
 * Checks single rules behind the scene tests by calling the scripts' methods and setting their
 * fields directly, then stepping frames with the helpers imported from Jobs. Most tests load scene
 * 1 first. HeldToaster also gives the tutorial toaster a stun of 100, so it is held while its HP,
 * repair and pushback are changed by hand.
 */
using UnityEngine;
using Xunit;
using static Jobs;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class Rules
{
    static ToasterNPC HeldToaster()
    {
        Load(1);
        var toaster = Find<ToasterNPC>("Toaster");
        toaster.currentStun = 100;
        return toaster;
    }

    [Fact]
    public void CharacterDataDiesAtZeroAndFiresRepairOnce()
    {
        // Losing its full 20 HP knocks the toaster out. OnRepair is counted over two repairs of 5,
        // and the second call must not fire it again.
        ToasterNPC toaster = HeldToaster();
        var data = toaster.GetComponent<CharacterData>();
        int repairs = 0;
        toaster.OnRepair += () => repairs++;
        data.ChangeHPValue(-20);
        Assert.True(toaster.deadStunned);
        data.ChangeRepairValue(5);
        data.ChangeRepairValue(5);
        Assert.Equal(1, repairs);
    }

    [Fact]
    public void KnockedOutMachinesIgnoreHitsTakeRepairAndStandUpWithFullHP()
    {
        ToasterNPC toaster = HeldToaster();
        var data = toaster.GetComponent<CharacterData>();
        // Repair before the knockout is ignored. Two hits of 20 leave HP at 0 rather than below
        // it, and after that repair counts. The toaster is still down after 290 frames and is up
        // again by 310, with HP back at 20 and repair reset to 0.
        toaster.BeRepaired(1);
        Assert.Equal(0, data.currentRepair);
        toaster.TakeDamage(20);
        toaster.TakeDamage(20);
        Assert.Equal(0, data.currentHp);
        toaster.BeRepaired(1);
        Assert.Equal(1, data.currentRepair);
        Run(290);
        Assert.True(toaster.deadStunned);
        Run(20);
        Assert.False(toaster.deadStunned);
        Assert.Equal(20, data.currentHp);
        Assert.Equal(0, data.currentRepair);
    }

    [Theory]
    [InlineData(KeyCode.UpArrow, -0.5f)]
    [InlineData(KeyCode.DownArrow, -4)]
    [InlineData(KeyCode.LeftArrow, -9)]
    [InlineData(KeyCode.RightArrow, 6)]
    public void MovementClampedAtABorderKeepsTheJumpHeight(KeyCode key, float border)
    {
        PlayerController player = Load(1);
        GameObject.Find("Toaster").SetActive(false);
        // 300 frames reach the border for the key; one frame adds J to start a jump, and 10 more
        // keep pushing into the border while in the air. The clamped axis of groundPosition must
        // equal the border exactly, x must follow the ground, and y must sit virtualY above the
        // ground, still more than 0.5 high.
        Run(300, key);
        Run(1, key, KeyCode.J);
        Run(10, key);
        bool vertical = key == KeyCode.UpArrow || key == KeyCode.DownArrow;
        Assert.Equal(border, vertical ? player.groundPosition.y : player.groundPosition.x);
        Assert.Equal(player.groundPosition.x, player.transform.position.x);
        Assert.Equal(player.virtualY, player.transform.position.y - player.groundPosition.y, 4);
        Assert.True(player.virtualY > 0.5f);
    }

    [Fact]
    public void PushbackFallsOffUnderTheCutoffAndTooLargeIsDiscarded()
    {
        ToasterNPC toaster = HeldToaster();
        float x = toaster.transform.position.x;
        // A pushback of 1.5 decays to between 1.2 and 1.45 in 15 frames while moving the toaster
        // right, and 20 more frames bring it to 0. A pushback of -3.5 is zeroed within one frame
        // without moving the toaster.
        toaster.currentPushback = 1.5f;
        Run(15);
        Assert.InRange(toaster.currentPushback, 1.2f, 1.45f);
        Assert.True(toaster.transform.position.x > x);
        Run(20);
        Assert.Equal(0, toaster.currentPushback);
        x = toaster.transform.position.x;
        toaster.currentPushback = -3.5f;
        Engine.Frame();
        Assert.Equal(0, toaster.currentPushback);
        Assert.Equal(x, toaster.transform.position.x);
    }

    [Fact]
    public void AWaveOfSizeZeroCountsAsCleared()
    {
        Load(1);
        var level = Find<LevelData>("LevelData");
        // The first wave still has its evil toaster, so it counts as cleared only once its target
        // count is 0.
        Assert.False(level.CheckTargets(0));
        level.waveTargetCount[0] = 0;
        Assert.True(level.CheckTargets(0));
    }

    [Fact]
    public void RepairCloudFadesInAndOutAndAFadeInRestartsFromClear()
    {
        Load(1);
        // The player is switched off so that only the cloud flag drives the fade. A fade in
        // reaches 1 between 10 and 25 frames, and a fade out is partway after 10. Turning the flag
        // on mid-fade starts again from nearly clear, and 40 frames of fading out reach 0.
        GameObject.Find("Player").SetActive(false);
        var cloud = Find<CloudManager>("RepairCloud");
        var renderer = cloud.GetComponent<SpriteRenderer>();
        cloud.cloud = true;
        Run(10);
        Assert.InRange(renderer.color.a, 0.3f, 0.7f);
        Run(15);
        Assert.Equal(1, renderer.color.a);
        cloud.cloud = false;
        Run(10);
        Assert.InRange(renderer.color.a, 0.3f, 0.7f);
        cloud.cloud = true;
        Run(1);
        Assert.True(renderer.color.a < 0.1f);
        cloud.cloud = false;
        Run(40);
        Assert.Equal(0, renderer.color.a);
    }

    [Fact]
    public void EndMenuFadeEndsAtAlphaOneAndIsNotRestartedMidway()
    {
        Load(1);
        var menu = Find<EndMenuScript>("EndMenuScript");
        // Ten frames bring the end screen to between 0.4 and 0.7 alpha. A second call leaves that
        // alpha as it is, and 15 more frames end at 1.
        menu.EndGameScreen();
        var renderer = Find<SpriteRenderer>("EndScreen");
        Run(10);
        float alpha = renderer.color.a;
        Assert.InRange(alpha, 0.4f, 0.7f);
        menu.EndGameScreen();
        Assert.Equal(alpha, renderer.color.a);
        Run(15);
        Assert.Equal(1, renderer.color.a);
    }

    [Fact]
    public void HatFlipTruncatesTheDirection()
    {
        // A bare object with a renderer, an animator and the flip script, woken by one frame. Flip
        // takes the direction's x as a whole number: 0.7 and -0.7 become 0 and leave flipX as it
        // was, 1 sets it and -1 clears it.
        var hat = new GameObject("Hat");
        var renderer = hat.AddComponent<SpriteRenderer>();
        hat.AddComponent<Animator>();
        var flip = hat.AddComponent<HatSprite>();
        Engine.Frame();
        flip.Flip(new Vector2(0.7f, 0));
        Assert.False(renderer.flipX);
        flip.Flip(new Vector2(1, 0));
        Assert.True(renderer.flipX);
        flip.Flip(new Vector2(-0.7f, 0));
        Assert.True(renderer.flipX);
        flip.Flip(new Vector2(-1, 0));
        Assert.False(renderer.flipX);
    }
}
