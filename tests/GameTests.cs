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
    public void SteeringFollowsKeysAndButtons()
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
