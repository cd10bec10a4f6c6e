/*
 * Holds one static level-finished flag; the tests reset it before each run.
 */
using UnityEngine;

public class GameSetup : MonoBehaviour {

    public static bool isLevelFinish;
}
