/*
 * Walks the object along waypoints taken in order from MovingPoints' children, turning toward and
 * stepping to the current one each frame while isMove is set. Landing on a point advances the
 * index. After the last point, it plays idle, stops, rewinds to the first point and sets
 * GameSetup.isLevelFinish.
 */
using System;
using UnityEngine;

public class MoveTowards : MonoBehaviour {
	public float moveSpeed = 5f;
	public float damping = 6f;
	public float gravity = 6f;
    Transform target;
	public Transform[] targertArray;
	public Transform MovingPoints;
	int pointCount;
	float distance;
	public bool isMove;
	static bool addCalled;
    public bool isPickedUp;
    public bool isDropped;

    void Start()
    {
		pointCount = 0;
        if (MovingPoints)
		{
			// Child order in the hierarchy sets the visit order.
			targertArray = new Transform[MovingPoints.transform.childCount];
			for(int i = 0 ; i<targertArray.Length;i++)
			{
				targertArray[i] = MovingPoints.transform.GetChild(i);
			}

		}
			target = targertArray [0];			

	}

	// Update is called once per frame
	void Update () 
	{

		//detecting the new point
		if(targertArray.Length!=0)
			target = targertArray [pointCount];
		distance = Vector3.Distance (transform.position, target.position);
        //if point end
        if (distance == 0f)
        {
            pointCount++;
            Debug.Log("Point Count" + pointCount);
        }

        //if finished
        if (pointCount == targertArray.Length)
        {
            Debug.Log("Array length" + targertArray.Length);
            Debug.Log("Reached");
            this.gameObject.GetComponent<Animation>().CrossFade("idle");
            isMove=false;
			// Resetting here, before the next frame indexes the array, keeps pointCount within
			// bounds.
			pointCount = 0;
            GameSetup.isLevelFinish = true;

        }

        if (isMove == true) {
			Quaternion rotation = Quaternion.LookRotation (target.position - transform.position);
				
			// Each frame closes deltaTime*damping of the remaining turn, about 0.016*6 ≈ 0.1 at 60
			// fps.
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * damping);

			Vector3 forward = transform.forward;
			forward *= moveSpeed;
			forward.y -= gravity * Time.deltaTime;
				
			transform.position = Vector3.MoveTowards (transform.position, target.position, moveSpeed * Time.deltaTime);

			Vector3 targetDir = new Vector3 (transform.position.x, transform.position.y, transform.position.z);
			transform.LookAt (targetDir);
		}

		}
}
