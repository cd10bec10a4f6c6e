/*
 * Tests each script by building objects, feeding input or messages and running Engine frames, then
 * asserting on the fields the scripts expose. Engine's lists, PlayerPrefs and several static flags
 * are shared across the process, so the constructor clears them before every test and the assembly
 * attribute stops tests from running in parallel. Builders from Program are reused, so the tests
 * and the example set up identical scenes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each script's work through the stand-in's frame loop, from an empty scene.
public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        HitCheck.hittingEnemy = false;
        GameSetup.isLevelFinish = false;
    }

    /// <summary>
    /// Runs one 0.1 s frame, then both scripts' static SteeringEular must match to four decimals.
    /// </summary>
    static void Steers(float expected)
    {
        Engine.RunFrame(0.1f);
        Assert.Equal(expected, Controlshorizontal.SteeringEular, 4);
        Assert.Equal(expected, Controlsvertical.SteeringEular, 4);
    }

    /// <summary>
    /// With the screen 800 wide, x = 100 lies left of the middle and x = 700 right of it; y = 240
    /// is half of 480.
    /// </summary>
    static void Touches(float x, TouchPhase phase) => Input.touches.Add(new Touch { position = new Vector2(x, 240), phase = phase });

    [Fact]
    public void SteeringFollowsKeysButtonsAndTouches()
    {
        GameObject controls = new GameObject("Controls");
        Controlshorizontal horizontal = controls.AddComponent<Controlshorizontal>();
        Controlsvertical vertical = controls.AddComponent<Controlsvertical>();

        // The press shows a frame late: 0 in the first frame and -0.1 in the second, even though
        // keysDown is cleared after the first.
        Input.keysDown.Add(KeyCode.LeftArrow);
        Steers(0f);
        Steers(-0.1f);
        Input.keysUp.Add(KeyCode.LeftArrow);
        Steers(0f);

        horizontal.OnBtnRightPress();
        vertical.OnBtnRightPress();
        Steers(0.1f);
        horizontal.OnBtnRightRelease();
        vertical.OnBtnRightRelease();
        Steers(0f);

        // A touch that begins on the left must steer like the left key, and its Ended phase must
        // bring steering back to 0.
        Touches(100, TouchPhase.Began);
        Steers(-0.1f);
        Touches(100, TouchPhase.Ended);
        Steers(0f);
        Touches(700, TouchPhase.Began);
        Steers(0.1f);
    }

    [Fact]
    public void HitCheckHoldsWhileAnEnemyCarIsInItsTrigger()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<HitCheck>();
        // The colliders sit on tagged objects because Component.tag reads its GameObject's tag;
        // the Wall tag must leave the flag false.
        Collider enemy = new GameObject("Enemy") { tag = "EnemyCar" }.AddComponent<Collider>();
        Collider wall = new GameObject("Wall") { tag = "Wall" }.AddComponent<Collider>();

        player.SendMessage("OnTriggerEnter", wall, SendMessageOptions.DontRequireReceiver);
        Assert.False(HitCheck.hittingEnemy);
        player.SendMessage("OnTriggerEnter", enemy, SendMessageOptions.DontRequireReceiver);
        Assert.True(HitCheck.hittingEnemy);
        player.SendMessage("OnTriggerExit", enemy, SendMessageOptions.DontRequireReceiver);
        Assert.False(HitCheck.hittingEnemy);
    }

    [Fact]
    public void EnemyChaseKeepsTheAgentOnItsTarget()
    {
        Transform target = new GameObject("Player").transform;
        GameObject enemy = new GameObject("Enemy");
        NavMeshAgent agent = enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<NavMeshMovement>().target = target;

        target.position = new Vector3(10, 0, 0);
        Engine.RunFrame(0.1f);
        Assert.Equal(target.position, agent.destination);
        target.position = new Vector3(0, 0, 20);
        Engine.RunFrame(0.1f);
        Assert.Equal(target.position, agent.destination);
    }

    static void Collide(GameObject a, GameObject b)
    {
        a.SendMessage("OnCollisionEnter", new Collision(b), SendMessageOptions.DontRequireReceiver);
        b.SendMessage("OnCollisionEnter", new Collision(a), SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void EnemyCollisionDamagesThePlayerUnlessHitCheckHoldsAnEnemy()
    {
        GameObject player = Program.Car("Player", DamageHandler.BehaviourAction.player, 30);
        player.AddComponent<HitCheck>();
        GameObject enemy = Program.Car("EnemyCar", DamageHandler.BehaviourAction.enemy, 30);
        // One frame first, so every Start has run before the collisions.
        Engine.RunFrame(0.1f);

        Collide(player, enemy);
        // The player's health must fall from 100 to 70, a loss of 30, while the enemy keeps 100.
        Assert.Equal(70, player.GetComponent<DamageHandler>().health);
        Assert.Equal(100, enemy.GetComponent<DamageHandler>().health);
        // Once the trigger has reported the enemy, a second collision must leave health at 70.
        player.SendMessage("OnTriggerEnter", enemy.AddComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Collide(player, enemy);
        Assert.Equal(70, player.GetComponent<DamageHandler>().health);
    }

    /// <summary>
    /// RequireReceiver makes SendMessage throw MissingMethodException when no component has
    /// ApplyDamage, so a renamed handler fails the test.
    /// </summary>
    static void Hit(GameObject car) => car.SendMessage("ApplyDamage", 60f, SendMessageOptions.RequireReceiver);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame(0.5f);
    }

    static string[] Children(GameObject car) =>
        Enumerable.Range(0, car.transform.childCount).Select(i => car.transform.GetChild(i).gameObject.name).ToArray();

    [Fact]
    public void CarDestructionRunsOnceWhenHealthRunsOut()
    {
        GameObject car = Program.Car("EnemyCar", DamageHandler.BehaviourAction.enemy, 30);
        NavMeshAgent agent = car.AddComponent<NavMeshAgent>();
        NavMeshMovement movement = car.AddComponent<NavMeshMovement>();
        movement.target = new GameObject("Player").transform;
        // Facing +x makes the expected force (1000, 0, 0).
        car.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
        Frames(1);

        // Each hit sends 60: from 100 the first leaves 40 with agent and movement still enabled,
        // and the second, down to -20, must disable both.
        Hit(car);
        Assert.True(agent.enabled && movement.enabled);
        Hit(car);
        Assert.False(agent.enabled || movement.enabled);
        Frames(1);
        Hit(car);
        Assert.Equal(new Vector3(1000, 0, 0), car.GetComponent<Rigidbody>().force);
        // At 0.5 s per frame the clock reads 3.0 s here with only Fire attached, 3.5 s with
        // Explosion as well, 8.0 s with the car still alive, and 8.5 s once it tests false.
        Frames(4);
        Assert.Equal(new[] { "Fire" }, Children(car));
        Frames(1);
        Assert.Equal(new[] { "Fire", "Explosion" }, Children(car));
        Frames(9);
        Assert.True(car);
        Frames(1);
        Assert.False(car);
    }

    [Fact]
    public void WalkerStandsOnEveryWaypointInOrder()
    {
        Vector3[] spots = { new Vector3(0, 0, 2), new Vector3(2, 0, 3), new Vector3(2, 0, 6) };
        MoveTowards move = Program.Walker(spots);

        List<Vector3> path = new List<Vector3>();
        // The 100-frame cap ends the loop even if isMove never clears.
        for (int i = 0; i < 100 && move.isMove; i++)
        {
            Engine.RunFrame(0.1f);
            path.Add(move.transform.position);
        }
        // Only positions equal to a spot are kept and duplicates are dropped, so each waypoint
        // must be landed on exactly and in order.
        Assert.Equal(spots, path.Where(spots.Contains).Distinct());
        Assert.Equal("idle", move.GetComponent<Animation>().crossFaded);
        Assert.False(move.isMove);
        Assert.True(GameSetup.isLevelFinish);
    }

    /// <summary>
    /// Runs one frame, then checks that only the given car is active, the visibility of the left,
    /// right, buy and select buttons, and the price text.
    /// </summary>
    static void Shows(PlayerSelection shop, int car, bool left, bool right, bool buy, bool select, string text)
    {
        Engine.RunFrame(0.1f);
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == car), shop.Players.Select(p => p.activeSelf));
        Assert.Equal(new[] { left, right, buy, select }, new[] { shop.leftBtn, shop.rightBtn, shop.BuyBtn, shop.SelectBtn }.Select(b => b.activeSelf));
        Assert.Equal(text, shop.buyText.text);
    }

    [Fact]
    public void CarShopBrowsesBuysAndLoadsTheLevel()
    {
        PlayerSelection shop = Program.Shop(250);
        AudioSource audio = shop.GetComponent<AudioSource>();

        // A fresh shop shows car 0 as Free with 250 coins; pressing left at car 0 changes nothing,
        // so browsing does not wrap.
        Shows(shop, 0, false, true, false, true, "Free");
        Assert.Equal("250", shop.coins.text);
        shop.SelectionBtn("left");
        Shows(shop, 0, false, true, false, true, "Free");
        shop.SelectionBtn("right");
        // Car 1 costs 200, and its text keeps a trailing space; buying it leaves 250 - 200 = 50
        // coins.
        Shows(shop, 1, true, true, true, false, "200 ");
        shop.BuyButton();
        Shows(shop, 1, true, true, false, true, "Bought");
        Assert.Equal("50", shop.coins.text);
        shop.SelectionBtn("right");
        // Car 2 at 500 shows neither buy nor select, and pressing right at the last car changes
        // nothing.
        Shows(shop, 2, true, false, false, false, "500");
        shop.SelectionBtn("right");
        Shows(shop, 2, true, false, false, false, "500");

        GameObject panel = new GameObject("Panel");
        shop.DeactivateObject(panel);
        Assert.False(panel.activeSelf);
        shop.ActivateObject(panel);
        Assert.True(panel.activeSelf);
        shop.ChangeScene(2);
        Assert.Equal(2, Application.loadedLevel);
        // Eight plays: four SelectionBtn calls, one BuyButton, DeactivateObject, ActivateObject
        // and ChangeScene, including the clicks that changed nothing.
        Assert.Equal(Enumerable.Repeat(shop.buttonSound, 8), audio.played);
    }
}
