using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays one job through the game's scripts and the stand-in's frame loop, from an empty scene.
public class GameTests
{
    public GameTests()
    {
        Engine.Reset();
        HitCheck.hittingEnemy = false;
        GameSetup.isLevelFinish = false;
    }

    static void Steers(float expected)
    {
        Engine.RunFrame(0.1f);
        Assert.Equal(expected, Controlshorizontal.SteeringEular, 4);
        Assert.Equal(expected, Controlsvertical.SteeringEular, 4);
    }

    [Fact]
    public void SteeringFollowsKeysButtonsAndTouches()
    {
        GameObject controls = new GameObject("Controls");
        Controlshorizontal horizontal = controls.AddComponent<Controlshorizontal>();
        Controlsvertical vertical = controls.AddComponent<Controlsvertical>();

        Input.keysDown.Add(KeyCode.LeftArrow);
        Steers(0f);
        Steers(-0.1f);
        Steers(-0.2f);
        Input.keysUp.Add(KeyCode.LeftArrow);
        Steers(0f);

        horizontal.OnBtnRightPress();
        vertical.OnBtnRightPress();
        Steers(0.1f);
        Steers(0.2f);
        horizontal.OnBtnRightRelease();
        vertical.OnBtnRightRelease();
        Steers(0f);

        Input.touches.Add(new Touch { position = new Vector2(100, 240), phase = TouchPhase.Began });
        Steers(-0.1f);
        Steers(-0.2f);
        Input.touches.Add(new Touch { position = new Vector2(100, 240), phase = TouchPhase.Ended });
        Steers(0f);
        Input.touches.Add(new Touch { position = new Vector2(700, 240), phase = TouchPhase.Began });
        Steers(0.1f);
    }

    [Fact]
    public void HitCheckHoldsWhileAnEnemyCarIsInItsTrigger()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<HitCheck>();
        Collider enemy = new GameObject("Enemy") { tag = "EnemyCar" }.AddComponent<Collider>();
        Collider wall = new GameObject("Wall") { tag = "Wall" }.AddComponent<Collider>();

        player.SendMessage("OnTriggerEnter", wall, SendMessageOptions.DontRequireReceiver);
        Assert.False(HitCheck.hittingEnemy);
        player.SendMessage("OnTriggerEnter", enemy, SendMessageOptions.DontRequireReceiver);
        Assert.True(HitCheck.hittingEnemy);
        player.SendMessage("OnTriggerExit", wall, SendMessageOptions.DontRequireReceiver);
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

    static GameObject Car(string tag, DamageHandler.BehaviourAction behaviour)
    {
        GameObject car = new GameObject(tag) { tag = tag };
        DamageHandler damage = car.AddComponent<DamageHandler>();
        damage.behaviour = behaviour;
        damage.applyDamage = 30;
        CarDestruction destruction = car.AddComponent<CarDestruction>();
        destruction.Fire = new GameObject("Fire");
        destruction.Explosion = new GameObject("Explosion");
        car.AddComponent<Rigidbody>();
        return car;
    }

    static void Collide(GameObject a, GameObject b)
    {
        a.SendMessage("OnCollisionEnter", new Collision(b), SendMessageOptions.DontRequireReceiver);
        b.SendMessage("OnCollisionEnter", new Collision(a), SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void EnemyCollisionDamagesThePlayerUnlessHitCheckHoldsAnEnemy()
    {
        GameObject player = Car("Player", DamageHandler.BehaviourAction.player);
        player.AddComponent<HitCheck>();
        GameObject enemy = Car("EnemyCar", DamageHandler.BehaviourAction.enemy);
        Engine.RunFrame(0.1f);

        Collide(player, enemy);
        Assert.Equal(70, player.GetComponent<DamageHandler>().health);
        Assert.Equal(100, enemy.GetComponent<DamageHandler>().health);
        player.SendMessage("OnTriggerEnter", enemy.AddComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Collide(player, enemy);
        Assert.Equal(70, player.GetComponent<DamageHandler>().health);
    }

    static string[] Children(GameObject car) =>
        Enumerable.Range(0, car.transform.childCount).Select(i => car.transform.GetChild(i).gameObject.name).ToArray();

    [Fact]
    public void CarDestructionRunsOnceWhenHealthRunsOut()
    {
        GameObject car = Car("EnemyCar", DamageHandler.BehaviourAction.enemy);
        NavMeshAgent agent = car.AddComponent<NavMeshAgent>();
        NavMeshMovement movement = car.AddComponent<NavMeshMovement>();
        movement.target = new GameObject("Player").transform;
        car.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, 0));
        Engine.RunFrame(0.5f);

        car.SendMessage("ApplyDamage", 60f, SendMessageOptions.RequireReceiver);
        Assert.True(agent.enabled && movement.enabled);
        car.SendMessage("ApplyDamage", 60f, SendMessageOptions.RequireReceiver);
        Assert.False(agent.enabled || movement.enabled);
        Engine.RunFrame(0.5f);
        car.SendMessage("ApplyDamage", 60f, SendMessageOptions.RequireReceiver);
        Assert.Equal(new Vector3(1000, 0, 0), car.GetComponent<Rigidbody>().force);
        for (int i = 0; i < 4; i++)
            Engine.RunFrame(0.5f);
        Assert.Equal(new[] { "Fire" }, Children(car));
        Engine.RunFrame(0.5f);
        Assert.Equal(new[] { "Fire", "Explosion" }, Children(car));
        for (int i = 0; i < 9; i++)
            Engine.RunFrame(0.5f);
        Assert.True(car);
        Engine.RunFrame(0.5f);
        Assert.False(car);
    }

    [Fact]
    public void WalkerStandsOnEveryWaypointInOrder()
    {
        Transform points = new GameObject("MovingPoints").transform;
        Vector3[] spots = { new Vector3(0, 0, 2), new Vector3(2, 0, 3), new Vector3(2, 0, 6) };
        foreach (Vector3 spot in spots)
        {
            Transform point = new GameObject("Point").transform;
            point.position = spot;
            point.parent = points;
        }
        GameObject walker = new GameObject("Walker");
        Animation animation = walker.AddComponent<Animation>();
        MoveTowards move = walker.AddComponent<MoveTowards>();
        move.MovingPoints = points;
        move.isMove = true;

        List<Vector3> visited = new List<Vector3>();
        for (int i = 0; i < 100 && move.isMove; i++)
        {
            Engine.RunFrame(0.1f);
            if (spots.Contains(walker.transform.position) && !visited.Contains(walker.transform.position))
                visited.Add(walker.transform.position);
        }
        Assert.Equal(spots, visited);
        Assert.Equal(spots[2], walker.transform.position);
        Assert.Equal("idle", animation.crossFaded);
        Assert.False(move.isMove);
        Assert.True(GameSetup.isLevelFinish);
    }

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
        GameObject canvas = new GameObject("Canvas");
        AudioSource audio = canvas.AddComponent<AudioSource>();
        PlayerSelection shop = canvas.AddComponent<PlayerSelection>();
        shop.buttonSound = new AudioClip();
        shop.Players = new[] { new GameObject("Car1"), new GameObject("Car2"), new GameObject("Car3") };
        shop.leftBtn = new GameObject("Left");
        shop.rightBtn = new GameObject("Right");
        shop.BuyBtn = new GameObject("Buy");
        shop.SelectBtn = new GameObject("Select");
        shop.buyText = new GameObject("BuyText").AddComponent<Text>();
        shop.coins = new GameObject("Coins").AddComponent<Text>();
        PlayerPrefs.SetInt("CashPref", 250);

        Shows(shop, 0, false, true, false, true, "Free");
        Assert.Equal("250", shop.coins.text);
        shop.SelectionBtn("left");
        Shows(shop, 0, false, true, false, true, "Free");
        shop.SelectionBtn("right");
        Shows(shop, 1, true, true, true, false, "200 ");
        shop.BuyButton();
        Shows(shop, 1, true, true, false, true, "Bought");
        Assert.Equal("50", shop.coins.text);
        shop.SelectionBtn("right");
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
        Assert.Equal(Enumerable.Repeat(shop.buttonSound, 8), audio.played);
    }
}
