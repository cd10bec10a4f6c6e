/*
 * Wrecks a car in stages. Destroy stops navigation, shoves the body along the hitter's facing and
 * spawns fire at once. An explosion spawns three seconds later, and the object is removed five
 * seconds after that, eight seconds in all.
 */
using UnityEngine;
using System.Collections;

public class CarDestruction : MonoBehaviour {

    public bool isDestroyed;
    public GameObject Explosion;
    public GameObject Fire;

	void Start () {

        isDestroyed = false;
	}
	
	void Update () {
		
	}
    public void Destroy(GameObject hittingObject)
    {
        isDestroyed = true;
        if (GetComponent<NavMeshMovement>() != null)
        {
            // Turns off the agent and the movement script so they stop driving the transform while
            // the rigidbody force acts.
            GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            GetComponent<NavMeshMovement>().enabled = false;
        }
        
        // The force is the hitter's unit forward vector times 1000.
        GetComponent<Rigidbody>().AddForce(hittingObject.transform.forward * 1000);
        
        GameObject fire = Instantiate(Fire, transform.position, transform.rotation);
        fire.transform.parent = gameObject.transform;
        StartCoroutine("ExplosionDelay");


    }
    IEnumerator ExplosionDelay()
    {
        yield return new WaitForSeconds(3f);
        GameObject explosion = Instantiate(Explosion, this.gameObject.transform.position, this.gameObject.transform.rotation);
        explosion.transform.parent = this.gameObject.transform;
        // The float argument selects Object.Destroy with a delay, not the one-argument Destroy
        // above.
        Destroy(this.gameObject, 5f);
       
    }
}
