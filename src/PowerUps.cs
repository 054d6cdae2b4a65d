/*
 * Spawns power-up prefabs as children at random heights ahead of the football. Enabling the object
 * places 10 to 15 of them between x 10 and 199. After that, Update steps through a six-stage state
 * machine driven by the football's x, spawning a batch 2 smaller in each window of 200 units and
 * restarting every 1000 units. DestroyPowerUps removes the children and disables the object, so
 * the next enable starts again.
 */
using UnityEngine;

public class PowerUps : MonoBehaviour {
	
	public GameObject gObj_PowerUp;
	public Transform trans_Football;

	private int roundMarker;

	/// <summary>
	/// Batch size for the current loop; it starts at 10 to 15 and drops by 2 per stage.
	/// </summary>
	private int spawnCount;

	/// <summary>
	/// Offset added to every threshold and window; it grows by 1000 each time stage 6 completes.
	/// </summary>
	private int loopDistance;
	
	void OnEnable(){
        CreateFirst200mPowerUps();
    }

    public void DestroyPowerUps(){
        // Destroy takes effect at the end of the frame, so walking the children while destroying
        // them reaches every child.
        foreach (Transform child in transform){
            Destroy(child.gameObject);
        }
        gameObject.SetActive(false);
    }

	private void CreateFirst200mPowerUps(){
		float spawnPosition = 0;
		
		roundMarker = 1;
        loopDistance = 0;
		
		spawnCount = GetRandomStartAmount();
		
		for(int i = 0; i < spawnCount; i++){
			spawnPosition = Random.Range(10,200);
			
			GameObject temp = (GameObject)Instantiate(gObj_PowerUp, transform.localPosition, Quaternion.identity);
			// The clone has no parent here, so this is its world position, which is kept when the
			// parent is assigned.
			temp.transform.localPosition  = new Vector2(spawnPosition, getRandomYValue());
			temp.transform.parent = transform;
		}
		
	}
	
	private int GetRandomStartAmount(){
		// Integer Range excludes 16, giving 10 to 15.
		return Random.Range(10,16);
	}

    private void Update() {
        float position = trans_Football.position.x;

        switch (roundMarker) {
            case 1:
                // Each stage fires 20 units before its window starts, so the power-ups exist ahead
                // of the ball.
                if (position >= (180 + loopDistance)) {
                    spawnCount -= 2;
                    SpawnNewPowerUps(200 + loopDistance, spawnCount);
                    roundMarker = 2;
                }
                break;
            case 2:
                if (position >= (380 + loopDistance)) {
                    spawnCount -= 2;
                    SpawnNewPowerUps(400 + loopDistance, spawnCount);
                    roundMarker = 3;
                }
                break;
            case 3:
                if (position >= (580 + loopDistance)) {
                    spawnCount -= 2;
                    SpawnNewPowerUps(600 + loopDistance, spawnCount);
                    roundMarker = 4;
                }
                break;
            case 4:
                if (position >= (780 + loopDistance)) {
                    spawnCount -= 2;
                    SpawnNewPowerUps(800 + loopDistance, spawnCount);
                    roundMarker = 5;
                }
                break;
            case 5:
                if (position >= (980 + loopDistance)) {
                    spawnCount -= 2;
                    // Only a start of 10 reaches this: it gives 8, 6, 4 and 2, then 0 at this
                    // stage, which is clamped to 1. A start of 11 already ends at 1.
                    if (spawnCount <= 0) {
                        spawnCount = 1;
                    }
                    SpawnNewPowerUps(1000 + loopDistance, spawnCount);
                    roundMarker = 6;
                }
                break;
            case 6:
                // This stage only resets. On the next frame the new stage 1 threshold of 1180 is
                // already met, so the window from 1200 to 1400 is filled.
                if (position >= (1180 + loopDistance)) {
                    spawnCount = GetRandomStartAmount();
                    loopDistance += 1000;
                    roundMarker = 1;
                }
                break;
        }		
	}
	
	private float getRandomYValue(){
		// Float Range includes both ends, so heights run from 4 to 25.
		return Random.Range(4f, 25f);
	}
	
    private void SpawnNewPowerUps(float currentDistance, int spawnAmount) {
		float position = 0;
		// Windows are 200 wide and start where the previous one ended.
		float distanceEnd = currentDistance + 200;
		
		for(int i = 0; i < spawnAmount; i++){
			position = Random.Range(currentDistance, distanceEnd);
			
			GameObject temp = (GameObject)Instantiate(gObj_PowerUp, transform.localPosition, Quaternion.identity);
			temp.transform.localPosition  = new Vector2(position, getRandomYValue());
			temp.transform.parent = transform;
		}
	}
}
