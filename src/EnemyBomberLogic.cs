/*
 * Drives an airborne enemy that flies straight ahead at a fixed height and drops bomb enemies onto
 * the board. Awake finds the shared game objects and registers a health-bar sprite. Start sets the
 * bomb count and drop delay by difficulty, and FixedUpdate moves the bomber and times each drop.
 * Death, game over, leaving view after arming, or touching another bomber all end in killMeOff,
 * which removes the sprite before destroying the object.
 */
using UnityEngine;

public class EnemyBomberLogic : MonoBehaviour {
	
	
	public GameLogic GameLogic;
	public Transform dropBombFrom;
	public LayerMask targetMask = -1;
	public Transform myProjectile;
	public Transform myExplosion;
	public AudioClip myShootAudio;
	public int myHealth = 15;
	public int myValue = 0;
	public Transform myMoney;
	
	public int myStartHealth = 15;
	public int myHealthValue = 0; //number UV
	public GameObject myHealthBar;
	public int numBombsToDrop = 1;
	public Quaternion myVector = Quaternion.identity;
	bool iamDead = false;
	RaycastHit rayHit;
	bool droppingBomb = false;
	int bombs = 4;
	Transform bombParent;
	Transform myT;
	Rigidbody myR;
	public float wait = 10;
	float waitStart = 4;
	public ParticleEmitter myFireEmitter;
	
	public Sprite myHealthSprite;
	public LinkedSpriteManager SM;
	
	public void Awake () {
		GameLogic = (GameLogic)GameObject.Find("_GameLogic").GetComponent("GameLogic");
		SM = (LinkedSpriteManager)GameLogic.gameObject.GetComponent("LinkedSpriteManager");
		bombParent = GameObject.Find("_EnemySaveList").transform;
		if (myFireEmitter) myFireEmitter.emit = false;
		myHealthSprite = SM.AddSprite(myHealthBar, 2, 0.5f, 0, 176, 64, 16, false);
	}
	public void Start () {
		myHealthValue = 10;
		// Whatever health was assigned before Start becomes the full-bar reference, so the bar
		// starts full.
		myStartHealth = myHealth;
		myT = transform; 
		myR = rigidbody;
		
		myVector = myR.rotation;
		// Difficulties 0, 1 and 2 give 2, 3 and 4 bombs, with delays drawn between 6 and 12, 5 and
		// 10, or 4 and 8 seconds; any other value keeps 4 bombs and 4 to 8 seconds.
		if (GameManager.gameDifficulty == 0) {
			waitStart = 6;
			bombs = 2;
		}
		else if (GameManager.gameDifficulty == 1) {
			waitStart = 5;
			bombs = 3;
		}
		else if (GameManager.gameDifficulty == 2) {
			waitStart = 4;
			bombs = 4;
		}
		wait = Random.Range (waitStart, waitStart*2);
	}
	
	
	public void updateHealthUV () {
		// The bar row sits at 16 plus 16 pixels per tenth of health. Below six tenths, as when 8
		// of 15 health rounds to 5, the fire emitter starts, and nothing in this class turns it
		// off again.
		if (myHealthSprite != null) myHealthSprite.lowerLeftUV = SM.PixelCoordToUVCoord(0, 16+myHealthValue*16);
		if ( myFireEmitter && myHealthValue < 6) {
			if (!myFireEmitter.emit) myFireEmitter.emit = true;
		}
	}
	
	
	public void FixedUpdate () {
		if (!GameLogic.gamePause){
			if (GameLogic.gameStarted && GameLogic.gameOver && !GameManager.wanttoquit) {
				killMeOff();
			}
			else {
				if (bombs > 0) {
					// Arming starts once the downward ray hits something other than the board.
					// After that the delay counts down only while the ray lands on the board, and
					// each expiry drops a bomb and draws a new delay.
					if (droppingBomb) {
						if (Physics.Raycast(dropBombFrom.position, -Vector3.up, out rayHit)) {
							if (rayHit.transform.name == "Ground_Board") {
								wait -= Time.deltaTime;
								if (wait < 0) {
									wait = Random.Range (waitStart, waitStart*2);
									dropBomb();
								}
							}
						}
					} 
					else {
						if (Physics.Raycast(dropBombFrom.position, -Vector3.up, out rayHit)) {
							if (rayHit.transform.name != "Ground_Board") droppingBomb = true;
						} 
					}
				}
				// Rotation, forward speed 2 and height 11 are reimposed every physics step, so
				// collisions cannot turn or lift the bomber.
				myR.rotation = myVector;
				myR.velocity = transform.forward * 2;
				Vector3 myPosition = myR.position;
				myPosition.y = 11;
				myR.position = myPosition;
			}
		}
		else {
			myR.Sleep();
		}
	}
	
	public void dropBomb () {
		bombs--;
		Transform aProject = Instantiate(myProjectile, dropBombFrom.position, Quaternion.identity) as Transform;
		Physics.IgnoreCollision(collider, aProject.collider);
		aProject.parent = bombParent;
		EnemyLogic eLogic = (EnemyLogic)aProject.GetComponent("EnemyLogic");
		// A nonzero multiplier is what lets the bomb's EnemyLogic.Start finish scaling its health;
		// an armour multiplier of 2 gives 0.8.
		eLogic.myHealthMultiplier = GameLogic.enemyArmourMultiplier * 0.4f;
		eLogic._myValue = GameLogic.waveNum;
		enemy myEnemy = new enemy();
		myEnemy.eLogic = eLogic;
		GameLogic.enemyList.Add(myEnemy);
		myEnemy = null;
	}
	
	public void OnCollisionEnter (Collision collision) {
		// Touching any object whose name contains Bomber destroys this one with no money or score.
		if (collision.transform.name.IndexOf("Bomber") > -1) {
			if (myExplosion) Instantiate(myExplosion, myT.position, Quaternion.identity);
			killMeOff();
		}
	}
	
	public void sendMonies (int val) {
		Transform aText = Instantiate(myMoney, myT.position, Quaternion.identity) as Transform;
		TextMesh anObj = (TextMesh)aText.gameObject.GetComponent(typeof(TextMesh));
		anObj.text = "$" + val;
	}
	
	public void killMeOff () {
		if (myHealthSprite != null) SM.RemoveSprite(myHealthSprite);
		Destroy(gameObject);
	}
	public void ApplyDamage (int damage, TowerLogic from) {
		if (!iamDead) {
			myHealth -= damage;
			if (myHealth <= 0) {
				droppingBomb = true;
				myHealth = 0;
				iamDead = true;
				Instantiate(myExplosion, myT.position, Quaternion.identity);
				if (GameManager.gameType != 1) {
					GameLogic.moneyAdd(myValue);
					sendMonies (myValue);
				}
				if (from) from._kills++;
				GameLogic.addScore("Enemy Bomber");
                killMeOff();
			}
			else {
					myHealthValue = (int)Mathf.Clamp(Mathf.Round((float)(myHealth)/(myStartHealth)*10),0,10);
				updateHealthUV();
			}
		}
	}
	
	public void OnBecameInvisible () {
		// Once armed or dead, leaving the camera view removes the bomber unless the camera is
		// zooming.
		if ( droppingBomb ==true&& GameLogic.amZooming == false) {
		killMeOff ();
		}
	}
	public void Main () {
	
	}
}
