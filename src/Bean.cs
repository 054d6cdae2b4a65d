/*
 * Runs the launched bean as a Farseer body: Hand starts it with an impulse, left and right spot
 * targets add impulses, and power-ups are stored for later relaunches. Update watches for the bean
 * resting low, then either spends a stored power-up as a random relaunch or ends the run and shows
 * the game-over object. Distance is the bean's x plus 5 cut to an int; LateUpdate displays it and
 * UpdateHighScore saves it with the hit counts. GameLoop sends ResetBean by message before the
 * next run.
 */
using UnityEngine;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;


public class Bean : MonoBehaviour {

	Body body;
	TrailRenderer trailRen_motionTrail;
	private bool wasFlicked = false;
	/// <summary>
	/// Set by BeanFlicked and added to both axes of every later spot and power-up impulse; a flick
	/// speed other than 1, 2 or 4 keeps the previous value.
	/// </summary>
	private float boost = 0;
	private int powerUpCount = 0;
	private int targetsHit;
	private int powerUpsHit;
	Microsoft.Xna.Framework.FVector2 force;
	Microsoft.Xna.Framework.FVector2 v2_StartPos;
	[HideInInspector]
	public float speed;
	/// <summary>
	/// Cleared by a spot hit and restored 0.25 seconds later by AllowCollision, so one contact
	/// cannot trigger repeated spot boosts.
	/// </summary>
	private bool collisionsEnabled = true;
	int bestScore;
	bool newHighScore;
	
	[Header("Text")]
	public TMPro.TextMeshProUGUI text_PowerUps;
	public TMPro.TextMeshProUGUI text_Distance;
	public TMPro.TextMeshProUGUI text_Best;
	
	const string string_PowerUps = "Power Ups: {0}";
	const string string_Distance = "Distance: {0}cm";
	const string string_Best = "High Score: {0}cm";
	
	[Header("GameObjects")]
	public GameObject gObj_GameOver;
	public Beaver script_Beaver;
	public GameObject gObj_SplatParticle;
	public GameObject gObj_PowParticle;
		
	void OnEnable() {
		newHighScore = false;
		bestScore = PlayerPrefs.GetInt("HighScore");
		text_Best.SetText (string_Best, bestScore);
		text_PowerUps.SetText (string_PowerUps, 0);
	}
	
	void Start () {
		body = GetComponent<FSBodyComponent> ().PhysicsBody;
		body.OnCollision += OnCollisionEvent;
		body.IsBullet = true;
		body.LinearDamping = 0.1f;
		body.AngularDamping = 0.6f;
		v2_StartPos = body.Position;
		trailRen_motionTrail = GetComponentInChildren<TrailRenderer>();
		trailRen_motionTrail.sortingLayerName = "Default";
		trailRen_motionTrail.sortingOrder = 1;
	}

	/// <summary>
	/// Scores are saved first because UpdateHighScore reads the current x before the bean is moved
	/// back.
	/// </summary>
	void ResetBean () {
		UpdateHighScore();
		targetsHit = 0;
		powerUpsHit = 0;
		powerUpCount = 0;
		newHighScore = false;
		text_PowerUps.SetText (string_PowerUps, 0);
		trailRen_motionTrail.enabled = false;
		wasFlicked = false;
		body.Enabled = false;
		body.IsStatic = true;
		body.Position = new Microsoft.Xna.Framework.FVector2(v2_StartPos.X, v2_StartPos.Y);
		body.Enabled = true;
		body.IsStatic = false;
	}
	
	public void BeanFlicked (Microsoft.Xna.Framework.FVector2 theForce, int flickSpeed){

		// Boost is flickSpeed times a factor: speed 1 gives 2.8, speed 2 gives 6.4, speed 4 gives
		// 15.2.
		switch (flickSpeed) {
		case 1:
			trailRen_motionTrail.material.SetColor ("_TintColor", Color.red);
			boost = flickSpeed * 2.8f;
			break;
		case 2:
			trailRen_motionTrail.material.SetColor ("_TintColor", Color.yellow);
			boost = flickSpeed * 3.2f;
			break;
		case 4:
		 	trailRen_motionTrail.material.SetColor ("_TintColor", Color.green);
			boost = flickSpeed * 3.8f;
			break;
		}
		trailRen_motionTrail.enabled = true;
		force = theForce;
		body.Enabled = true;
		body.ApplyLinearImpulse(force);
		wasFlicked = true;
	}
	
	/// <summary>
	/// Only fixtureB's body tag is checked. Returning false drops the physical response, and
	/// disabling the hit body means each spot or power-up fires once; untagged bodies collide
	/// normally.
	/// </summary>
	private bool OnCollisionEvent(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
	{
		Body whatHit = fixtureB.Body;
		
		if (whatHit.UserTag == "SpotLeft"){
			if (!collisionsEnabled){
				return false;
			}
			HitLeft();
			whatHit.Enabled = false;
			Invoke ("AllowCollision", 0.25f);
			return false;
		}else if (whatHit.UserTag == "SpotRight"){
			if (!collisionsEnabled){
				return false;
			}
			HitRight ();
			whatHit.Enabled = false;
			Invoke ("AllowCollision", 0.25f);
			return false;
		}else if (whatHit.UserTag == "PowerUp"){
			HitPowerUp();
			whatHit.Enabled = false;
			return false;
		}
		return true;
	}

	public void HitLeft(){

		targetsHit++;
		collisionsEnabled = false;
		float speed = body.LinearVelocity.Length();
		
		// Impulse rises with speed in bands of 10: speed 15 with boost 6.4 gives (13.4, 18.4). A
		// speed of 0, or above 50, takes the last branch.
		if (speed > 0f && speed <= 10f){

			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(6 + boost, 10 + boost));
		
		}else if (speed > 10f && speed <= 20f){

			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(7 + boost, 12 + boost));
		
		}else if (speed > 20f && speed <= 30f){
		
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(8 + boost, 16 + boost));
		
		}else if (speed > 30f && speed <= 40f){
		
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(9 + boost, 18 + boost));
		
		}else if (speed > 40f && speed <= 50f){
		
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(10 + boost, 20 + boost));
		
		}else{
		
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(14 + boost, 22 + boost));
		
		}
		
		gObj_SplatParticle.SetActive(true);
	}
	
	/// <summary>
	/// Mirrors HitLeft with the axes swapped, favouring x: speed 15 with boost 6.4 gives (18.4,
	/// 13.4).
	/// </summary>
	public void HitRight (){

	
		targetsHit++;
		collisionsEnabled = false;
		float speed = body.LinearVelocity.Length();

		if (speed > 0f && speed <= 10f){
	
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(10 + boost, 6 + boost));
	
		}else if (speed > 10f && speed <= 20f){
	
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(12 + boost, 7 + boost));
	
		}else if (speed > 20f && speed <= 30f){
	
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(14 + boost, 8 + boost));
	
		}else if (speed > 30f && speed <= 40f){
	
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(16 + boost, 9 + boost));
	
		}else if (speed > 40f && speed <= 50f){
	
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(18 + boost, 10 + boost));
	
		}else{
			body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(22 + boost, 14 + boost));
		}
		
		gObj_SplatParticle.SetActive(true);
	
	}

	void Update (){

		if (!wasFlicked){
			return;
		}
		
		speed = body.LinearVelocity.Length();
		
		// Landed means below y -3 and slower than 0.2; the body then stays disabled until PowerUp
		// re-enables it or ResetBean runs.
		if (transform.position.y < -3f && speed < 0.2f){
			
			body.Enabled = false;
			if (powerUpCount >= 1){
				PowerUp();
				powerUpCount--;
				text_PowerUps.SetText (string_PowerUps, powerUpCount);
			}else{
				UpdateHighScore();
				gObj_GameOver.SetActive(true);
				wasFlicked = false;
			}
		}
	}
	
	void PowerUp(){
		body.Enabled = true;
		gObj_PowParticle.SetActive (true);
		// Each axis is random in 8 to 20, plus the boost from the last flick.
		float x = Random.Range (8f, 20f);
		float y = Random.Range (8f, 20f);
		body.ApplyLinearImpulse(new Microsoft.Xna.Framework.FVector2(x + boost, y + boost));
		wasFlicked = true;
	}
	
	void UpdateHighScore (){
		
		bool newData = false;
		// The cast truncates toward zero: x 12.7 gives 17 and x -5.5 gives 0.
		int distance = (int)(transform.position.x + 5);
		
		// Only a strictly higher distance is saved and submitted, so the later call from ResetBean
		// at the same x submits nothing again.
		if (distance > bestScore){
			PlayerPrefs.SetInt ("HighScore", distance);
			bestScore = distance;
			text_Best.SetText (string_Best, distance);
			if (FacebookManager.Instance.LoggedIn){
				GameDirector.Instance.Facebook_SubmitScore(bestScore);
			}
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED){
				GameDirector.Instance.GooglePlay_SubmitScore(bestScore);
			}
			newData = true;
		}
		
		if ( powerUpsHit > PlayerPrefs.GetInt("PowerUpsHit")){
			PlayerPrefs.SetInt ("PowerUpsHit", powerUpsHit);
			newData = true;
		}
		if (targetsHit > PlayerPrefs.GetInt("TargetsHit")){
			PlayerPrefs.SetInt ("TargetsHit", targetsHit);
			newData = true;
		}
		// PlayerPrefs is written to disk only when some best value changed.
		if (newData){
			PlayerPrefs.Save();
		}
	}
	
	void LateUpdate(){

		int newDist = (int)(transform.position.x + 5);
		text_Distance.SetText (string_Distance, newDist);

		// The flag limits the announcement to once per run; with no saved best, GetInt's default
		// of 0, the flag is set without showing a message.
		if (newDist > bestScore && !newHighScore){
			if (bestScore > 0){
				script_Beaver.LetMeSeeYourBeaver("You got a New High Score!", true);
			}
			newHighScore = true;
		}
	}
	
	void HitPowerUp(){
		powerUpsHit ++;
		powerUpCount ++;
		text_PowerUps.SetText (string_PowerUps, powerUpCount);
	}
	
	void AllowCollision(){
		collisionsEnabled = true;
	}
}
