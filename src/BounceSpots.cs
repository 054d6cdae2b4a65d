/*
 * Spawns bounce-spot prefabs as children along the x axis ahead of the football, and keeps
 * spawning them as the ball moves on. Enabling the object lays out the first batch between x 10
 * and 199. After that, Update steps through a six-stage state machine driven by the football's x:
 * each stage spawns a smaller batch in a window further ahead, and the cycle restarts every 1000
 * units. DestroySpots removes the children and disables the object, so the next enable starts
 * again from zero.
 */
using UnityEngine;

//Attached To Bounce Spot (gObj)
public class BounceSpots : MonoBehaviour {

	public GameObject gObj_BounceSpot;
	/// <summary>
	/// Only this transform's x is read; it drives every spawn stage in Update.
	/// </summary>
	public Transform trans_Football;

	/// <summary>
	/// Batch size for the current loop. It starts at 20 to 24 and drops by 3 per stage, so the
	/// fifth stage still spawns 5 to 9.
	/// </summary>
	private int spawnCount;

	/// <summary>
	/// Stage 1 to 6 that Update is waiting on; each stage fires once and then moves to the next.
	/// </summary>
	private int roundMarker;

	/// <summary>
	/// Offset added to every threshold and window; it grows by 1000 each time stage 6 completes.
	/// </summary>
	private int loopDistance;
	
	void OnEnable(){
        CreateFirst200mSpots();
    }

    public void DestroySpots() {
        // Destroy takes effect at the end of the frame, so walking the children while destroying
        // them reaches every child.
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
        gameObject.SetActive(false);
    }
	
	private void CreateFirst200mSpots(){
		float spawnPosition = 0;
		
		roundMarker = 1;
        loopDistance = 0;

		spawnCount = GetRandomStartAmount();
		
		for(int i = 0; i < spawnCount; i++){
			
			//drops the first Bounce at a random point just a few feet in!
			if(i == 0){
				
				// Integer Range excludes its maximum, so the first spot lands at x 79 to 82.
				spawnPosition = Random.Range(79,83);
				
				GameObject temp = (GameObject)Instantiate(gObj_BounceSpot, transform.localPosition, Quaternion.identity);
				// The clone has no parent yet, so this sets its world position; assigning the
				// parent afterwards keeps that world position.
				temp.transform.localPosition  = new Vector2(spawnPosition, transform.localPosition.y);
				temp.transform.parent = transform;
			} else {
				// The remaining spots of the first batch land at integer x 10 to 199.
				spawnPosition = Random.Range(10,200);
				
				GameObject temp = (GameObject)Instantiate(gObj_BounceSpot, transform.localPosition, Quaternion.identity);
				temp.transform.localPosition  = new Vector2(spawnPosition, transform.localPosition.y);
				temp.transform.parent = transform;
			}
		}
		
	}
	
	private int GetRandomStartAmount(){
		return Random.Range(20,25);
	}
	
	void Update(){
        float position = trans_Football.position.x;
		
		//spawn new bounce spots as the football moves on

		switch(roundMarker){
		case 1:
            // Each stage fires when the football is 20 units short of its window, so the spots
            // already exist when the ball arrives.
            if (position >= (180 + loopDistance)) {
				// For a start of 22, the stages spawn 19, 16, 13, 10 and 7 spots.
				spawnCount -=3;
				SpawnNewBounceSpot(200 + loopDistance, spawnCount);
				roundMarker = 2;
			}
			break;
		case 2:
            if (position >= (480 + loopDistance))
            {
				spawnCount -=3;
				SpawnNewBounceSpot(500 + loopDistance, spawnCount);
				roundMarker = 3;
			}
			break;
		case 3:
            if (position >= (680 + loopDistance))
            {
				spawnCount -=3;
				SpawnNewBounceSpot(700 + loopDistance, spawnCount);
				roundMarker = 4;
			}
			break;
		case 4:
            if (position >= (880 + loopDistance))
            {
				spawnCount -=3;
				SpawnNewBounceSpot(900 + loopDistance, spawnCount);
				roundMarker=5;
			}
			break;
		case 5:
            if (position >= (1080 + loopDistance))
            {
				spawnCount -=3;
				SpawnNewBounceSpot(1100 + loopDistance, spawnCount);
				roundMarker = 6;
			}
			break;
		case 6:
            // This stage only starts a new loop. With loopDistance raised by 1000, the stage 1
            // threshold becomes 1180, which the ball has already passed, so the next frame spawns
            // the window starting at 1200.
            if (position >= (1280 + loopDistance)) {
				spawnCount = GetRandomStartAmount();
                loopDistance += 1000;
				roundMarker=1;
			}
			break;
		}
		
	}
	
	private void SpawnNewBounceSpot(float currentDistance, int amountToSpawn){
		float position = 0;
		// Windows are 300 wide while later stages start 200 apart, so windows overlap, for example
		// 500 to 800 and 700 to 1000.
		float distanceEnd = currentDistance + 300;
		
		for(int i = 0; i < amountToSpawn; i++){
			// Float Range includes both ends.
			position = Random.Range(currentDistance, distanceEnd);
			
			GameObject temp = (GameObject)Instantiate(gObj_BounceSpot, transform.localPosition, Quaternion.identity);
			temp.transform.localPosition  = new Vector2(position, transform.localPosition.y);
			temp.transform.parent = transform;
		}
	}
}
