/*
 * Handles collision damage between the player car and enemy cars. Damage is sent to the other
 * object's ApplyDamage through SendMessage. ApplyDamage lowers health and hands off to
 * CarDestruction once health reaches zero.
 */
using UnityEngine;

public class DamageHandler : MonoBehaviour {

    public float applyDamage;
    public float health = 100;
    bool inHitCondition;

    public enum BehaviourAction {player,enemy};

    public BehaviourAction behaviour;

    // Use this for initialization
    void Start () {
        inHitCondition = false;
	}
	
	// Update is called once per frame
	void Update () {
       
        
    }

    

    public void OnDrawGizmos()
    {
        

    }
    void ApplyDamage(float damage)
    {
        health -= damage;
        CarDestruction carDestruction = GetComponent<CarDestruction>();
        // The isDestroyed check stops later hits from restarting destruction. Example: 100 health
        // at 30 per hit reaches -20 and triggers on the fourth hit only.
        if (health <= 0 && !carDestruction.isDestroyed)
        {
            carDestruction.Destroy(gameObject);
        }
    }
    void OnCollisionEnter( Collision colInfo)
    {
        if (behaviour == BehaviourAction.player)
        {
            // The player deals damage only while HitCheck.hittingEnemy is set, and enemies only
            // while it is clear. RequireReceiver logs an error if the target has no ApplyDamage.
            if (inHitCondition == true && colInfo.gameObject.tag == "EnemyCar"&&HitCheck.hittingEnemy)
            {
                colInfo.gameObject.SendMessage("ApplyDamage", applyDamage, SendMessageOptions.RequireReceiver);

            }
        }
        else if (behaviour == BehaviourAction.enemy)
        {
            if (colInfo.gameObject.tag == "Player" && !HitCheck.hittingEnemy)
            {
                colInfo.gameObject.SendMessage("ApplyDamage", applyDamage, SendMessageOptions.RequireReceiver);
            }
        }
    }
}
