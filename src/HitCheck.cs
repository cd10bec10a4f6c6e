/*
 * Tracks, in one static flag shared by every instance, whether an EnemyCar-tagged object is inside
 * the trigger.
 */
using UnityEngine;

public class HitCheck : MonoBehaviour {

    public static bool hittingEnemy;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "EnemyCar")
        {
            hittingEnemy = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "EnemyCar")
        {
            hittingEnemy = false;
        }
    }
}
