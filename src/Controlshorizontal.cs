/*
 * Turns screen-half touches, arrow keys and on-screen button events into a steering value in the
 * static SteeringEular. Each input source only sets the left and right flags or clears them.
 * Update then ramps the value by 0.1 per frame while a flag is set, so any source can start or
 * stop steering. A release snaps the value back to zero.
 */
using UnityEngine;

public class Controlshorizontal : MonoBehaviour {
	
	private Rect LeftRect, RightRect; // defind in UnityEngine
	private float Steeringtemp;
	private bool left, right;
	public static float SteeringEular;
    // Use this for initialization
    void Start()
    {

        SteeringEular = 0;
        LeftRect = new Rect(0, 0, Screen.width / 2f, Screen.height);
        RightRect = new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height);
    }

	// Update is called once per frame
	void Update () 
	{
		for(int i=0;i<Input.touchCount;i++)
		{
			Touch touch=Input.GetTouch(i);
			// Flips the touch's y to a top-left origin. Both rectangles span the full height, so
			// only x decides which half is hit.
			Vector3 Pos = new Vector3(touch.position.x,Screen.height-touch.position.y);
			if(touch.phase==TouchPhase.Began)
			{
				if (LeftRect.Contains (Pos)) {
					// A touch on the left half sets right, which drives the value negative. A
					// touch on the right half sets left and drives it positive.
					right=true;
					left=false;
				}
				if (RightRect.Contains (Pos)) {
					left=true;
					right=false;
				}
			}
			
			if(touch.phase==TouchPhase.Ended)
			{
				if (LeftRect.Contains (Pos)) {
					right=false;
					Steeringtemp=0;
					SteeringEular=0;
				}
				if (RightRect.Contains (Pos)) {
					left=false;
					Steeringtemp=0;
					SteeringEular=0;
				}
			}
		}
		// With left set from zero, three frames give about 0.1, 0.2 and 0.3. The limit checks stop
		// the ramp near ±1.
		if (left && Steeringtemp <= 1 )	{
			Steeringtemp += 0.1f;
			SteeringEular=Steeringtemp;
		}
		
		if (right && Steeringtemp > -1) {
			Steeringtemp -= 0.1f;
			SteeringEular=Steeringtemp;
		}

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            right = true;
            left = false;
        }

        // Releasing clears only its own flag, but it zeros both the ramp and the output.
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            right = false;
            Steeringtemp = 0;
            SteeringEular = 0;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            left = true;
            right = false;
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            left = false;
            Steeringtemp = 0;
            SteeringEular = 0;
        }

    }
    public void OnBtnLeftPress()
    {
        right = true;
        left = false;
    }
    public void OnBtnRightPress()
    {
        left = true;
        right = false;
    }
    public void OnBtnLeftRelease()
    {
        right = false;
        Steeringtemp = 0;
        SteeringEular = 0;
    }
    public void OnBtnRightRelease()
    {
        left = false;
        Steeringtemp = 0;
        SteeringEular = 0;
    }
    void OnGUI() {
	}
}
