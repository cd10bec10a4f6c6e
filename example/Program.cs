/*
 * Drives a console run of the game scripts through the Engine frame loop in four sections: a car
 * shop, two steering scripts, a chase that ends when the player's car is gone, and a waypoint
 * walk. Each section builds GameObjects, sets input or calls script methods, runs frames and
 * prints what changed. Engine is never reset here, so objects from earlier sections stay in the
 * scene and keep getting Update calls in later frames. The public builders Shop, Car and Walker
 * are shared with the tests.
 */
using static System.Console;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// Plays the engine's part: it builds one scene from the scripts, wires their fields, runs frames
// with input and collisions, and prints what each script did.
public static class Program
{
    static void Main()
    {
        WriteLine("Car shop");
        // A new script's Start runs only inside the next RunFrame, so the coins label is printed
        // after one frame.
        PlayerSelection shop = Shop(700);
        Engine.RunFrame(0.1f);
        WriteLine("coins: " + shop.coins.text);
        shop.SelectionBtn("right");
        Engine.RunFrame(0.1f);
        WriteLine($"browse right: car {PlayerSelection.SelectCount}, price {shop.buyText.text}");
        shop.BuyButton();
        Engine.RunFrame(0.1f);
        WriteLine($"buy: {shop.buyText.text}, coins {shop.coins.text}, Select shown {shop.SelectBtn.activeSelf}");
        shop.ChangeScene(1);
        // loadedLevel only records the last LoadLevel index.
        WriteLine($"select car {PlayerSelection.SelectCount}: level {Application.loadedLevel} loaded");

        WriteLine("\nSteering");
        GameObject controls = new GameObject("Controls");
        Controlshorizontal horizontal = controls.AddComponent<Controlshorizontal>();
        Controlsvertical vertical = controls.AddComponent<Controlsvertical>();
        // RunFrame clears keysDown after each frame, so the arrow counts as pressed only in the
        // first of the four frames.
        Input.keysDown.Add(KeyCode.LeftArrow);
        Steer("Left arrow held", 4);
        Input.keysUp.Add(KeyCode.LeftArrow);
        Steer("Left arrow released", 1);
        horizontal.OnBtnRightPress();
        vertical.OnBtnRightPress();
        Steer("right button pressed", 3);
        horizontal.OnBtnRightRelease();
        vertical.OnBtnRightRelease();
        Steer("right button released", 1);

        WriteLine("\nLevel");
        GameObject player = Car("Player", DamageHandler.BehaviourAction.player, 0);
        player.AddComponent<HitCheck>();
        GameObject enemy = Car("EnemyCar", DamageHandler.BehaviourAction.enemy, 40);
        // Starting 20 units away with agent speed 10 and 0.5 s frames, the enemy closes 5 units a
        // frame: 15, 10, 5, then 0 at 2 s, because Vector3.MoveTowards lands exactly on its target
        // once the step covers the distance.
        enemy.transform.position = new Vector3(0, 0, 20);
        enemy.AddComponent<NavMeshAgent>().speed = 10;
        enemy.AddComponent<NavMeshMovement>().target = player.transform;
        float time = 0;
        // Ends once the player tests false, which happens when a Destroy on it comes due; shown
        // counts the children already printed.
        for (int shown = 0; player;)
        {
            Engine.RunFrame(0.5f);
            time += 0.5f;
            // Exact zero works because MoveTowards snaps onto its target; the isDestroyed check
            // stops further hits once it is set.
            if (Vector3.Distance(enemy.transform.position, player.transform.position) == 0 && !player.GetComponent<CarDestruction>().isDestroyed)
            {
                // physics: the cars collide, and the enemy bounces back
                player.SendMessage("OnCollisionEnter", new Collision(enemy), SendMessageOptions.DontRequireReceiver);
                enemy.SendMessage("OnCollisionEnter", new Collision(player), SendMessageOptions.DontRequireReceiver);
                // Put back at z = 10, the enemy reaches the player again two frames later.
                enemy.transform.position = new Vector3(0, 0, 10);
                WriteLine($"{time}s: the enemy hits the player: health {player.GetComponent<DamageHandler>().health}");
            }
            if (player.transform.childCount > shown)
                WriteLine($"{time}s: {player.transform.GetChild(shown++).gameObject.name} on the player's car");
        }
        WriteLine($"{time}s: the player's car is gone");

        WriteLine("\nWaypoint walk");
        Vector3[] points = { new Vector3(0, 0, 3), new Vector3(3, 0, 4), new Vector3(3, 0, 8) };
        MoveTowards walker = Walker(points);
        for (int reached = 0; walker.isMove;)
        {
            Engine.RunFrame(0.1f);
            // The bound stops indexing past the last point if frames continue after all three are
            // reached.
            if (reached < points.Length && Vector3.Distance(walker.transform.position, points[reached]) == 0)
                WriteLine($"reached point {++reached}");
        }
        WriteLine($"animation {walker.GetComponent<Animation>().crossFaded}, isLevelFinish {GameSetup.isLevelFinish}");
    }

    /// <summary>
    /// Runs 0.1 s frames and prints both scripts' static SteeringEular after each one.
    /// </summary>
    static void Steer(string what, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame(0.1f);
            WriteLine($"{what}: {Controlshorizontal.SteeringEular:0.0}, {Controlsvertical.SteeringEular:0.0}");
        }
    }

    /// <summary>
    /// CashPref goes into the process-wide PlayerPrefs; the AudioSource shares the shop's
    /// GameObject, where the tests count its buttonSound plays.
    /// </summary>
    public static PlayerSelection Shop(int coins)
    {
        PlayerPrefs.SetInt("CashPref", coins);
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<AudioSource>();
        PlayerSelection shop = canvas.AddComponent<PlayerSelection>();
        shop.buttonSound = new AudioClip();
        shop.Players = new[] { new GameObject("Car1"), new GameObject("Car2"), new GameObject("Car3") };
        shop.leftBtn = new GameObject("Left");
        shop.rightBtn = new GameObject("Right");
        shop.BuyBtn = new GameObject("Buy");
        shop.SelectBtn = new GameObject("Select");
        shop.buyText = new GameObject("BuyText").AddComponent<Text>();
        shop.coins = new GameObject("Coins").AddComponent<Text>();
        return shop;
    }

    /// <summary>
    /// The name doubles as the tag that HitCheck and the collision tests compare with "EnemyCar";
    /// the tests read the applied force from the Rigidbody.
    /// </summary>
    public static GameObject Car(string tag, DamageHandler.BehaviourAction behaviour, float applyDamage)
    {
        GameObject car = new GameObject(tag) { tag = tag };
        DamageHandler damage = car.AddComponent<DamageHandler>();
        damage.behaviour = behaviour;
        damage.applyDamage = applyDamage;
        CarDestruction destruction = car.AddComponent<CarDestruction>();
        destruction.Fire = new GameObject("Fire");
        destruction.Explosion = new GameObject("Explosion");
        car.AddComponent<Rigidbody>();
        return car;
    }

    /// <summary>
    /// Points become children of MovingPoints in the given order, because setting parent appends to
    /// the child list; the walker itself starts at the origin.
    /// </summary>
    public static MoveTowards Walker(params Vector3[] points)
    {
        Transform movingPoints = new GameObject("MovingPoints").transform;
        foreach (Vector3 position in points)
        {
            Transform point = new GameObject("Point").transform;
            point.position = position;
            point.parent = movingPoints;
        }
        GameObject walker = new GameObject("Walker");
        walker.AddComponent<Animation>();
        MoveTowards move = walker.AddComponent<MoveTowards>();
        move.MovingPoints = movingPoints;
        move.isMove = true;
        return move;
    }
}
