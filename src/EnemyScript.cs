/*
 * Drives an enemy's hit reactions and death, plus its gun effects. Collisions and trigger hits
 * from tagged objects either kill it outright or take away health through enemyDie. Each death
 * path pushes the Rigidbody, sets the Death animator flag, removes the minimap item, hides
 * Surrender and sets death, and that flag stops any later death from running again. A Spinner
 * death also switches the view to the Camerax camera in slow motion and schedules disable to bring
 * back the main camera and normal time. Shooting spawns a bullet with a force and flashes the gun
 * light, which DisableEffects turns off later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyScript : MonoBehaviour {
	public bool walk = true;
	public float enemySpeed = 50f;
	public float distancemin = 0.4f;
	public Rigidbody rigi;
	public Animator anim;
	public Transform target;
	public Collider child;
    public HulkAnimationStates hulkstates;
    public HumanAnimationStates humanStates;
    private Animator hulkAnim;
    public PlayerScript player;
    public GameObject character;
    private Animator humanAnim;
    public HumanScript human;
    public GameObject humanCharacter;
	public float forceImpact = 100f;
	public GameObject Punch;
	public GameObject kick;
    public bool death;
	public GameObject Surrender;
    public float distance;
    public float random;
    private bool die;

    /// <summary>
    /// Awake copies this into EnemyHealth; with the default playerHit of 10 it takes 20 HPunch or
    /// HKick hits to reach 0.
    /// </summary>
    private float startingHealth = 200f; 
	public float EnemyHealth;                   
	public GameObject Camerax;                     
	public GameObject MainCam;
    public GameObject playerCam;  
	public float playerHit = 10f;
    private float timer;   
    private Ray shootRay;                                
	private RaycastHit shootHit;                        
	private int shootableMask;                
	public LineRenderer gunLine;                        
	public Light gunLight;                              
	public ParticleSystem gunParticles;                 
	private AudioSource gunAudio;                 
    public int damagePerShot = 1;                       
	private float effectsDisplayTime = 0.2f;            
	public float range = 100f;                          
    public Transform shootingPoint;
    public GameObject bullet;
    public GameObject bulletShooter;
    public float shootSpeed;
    public GameObject Cube;

	void Awake()
	{
		EnemyHealth = startingHealth;
	}
    void Start () {
		// Replaces any Animator and Rigidbody set in the inspector with the ones on this same
		// GameObject.
		anim = GetComponent<Animator> ();
		rigi = GetComponent<Rigidbody> ();
    }


	// Update is called once per frame
	void Update () {
	}

	void OnCollisionEnter(Collision collision)

	{
		if (collision.gameObject.tag == "Spinner" && !death)
        {
            rigi.AddForce(Vector3.up * forceImpact);
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            // Finds the object named CameraX by name when the hit happens, then turns off both its
            // Camera component and the object itself.
            playerCam = GameObject.Find("CameraX");
            playerCam.GetComponent<Camera>().enabled = false;
            Surrender.SetActive(false);
            playerCam.SetActive(false);
            Camerax.SetActive(true);
            // Invoke runs on scaled time, so at 0.4 speed the 2-second disable call arrives after
            // about 5 real seconds.
            Time.timeScale = 0.4f;
            Cube.SetActive(false);
            Invoke("disable", 2f);
            death = true;
            
            
		}
    }

    public void MagicDeath()
    {
        if (!death)
        {
            rigi.AddForce(Vector3.up * forceImpact);
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
            death = true;
            Debug.Log("eFFECT");
        }
    }

	void OnTriggerEnter(Collider col){
		// Punch and Kick tags kill in one hit, with no health check.
		if (col.gameObject.tag == "Punch" && !death) {
			rigi.AddForce (Vector3.up * forceImpact);
			rigi.AddForce (character.transform.forward * forceImpact);
			anim.SetBool ("Death", true);
            death = true;
			GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
            Invoke("disable",2f);
		}
		if (col.gameObject.tag == "Kick" && !death) {
			rigi.AddForce (character.transform.forward * forceImpact);
			anim.SetBool ("Death", true);
            death = true;
			GetComponent<bl_MiniMapItem>().DestroyItem(die);
			Surrender.SetActive(false);
            Invoke("disable",2f);
		}

        // HPunch and HKick only play GotHit and deal playerHit damage; the enemy dies only when
        // enemyDie finds health at or below 0.
        if (col.gameObject.tag == "HPunch" && !death)
        {
            anim.Play("GotHit");
            enemyDie(playerHit);
        }

        if (col.gameObject.tag == "HKick" && !death)
        {
            anim.Play("GotHit");
            enemyDie(playerHit);
        }
    }

	public void EnemyAttack(){
		// The Punch collider stays on until EnemyAttackOff turns it off again.
		Punch.GetComponent<Collider> ().enabled = true;
	}

	public void EnemyAttackOff(){
		Punch.GetComponent<Collider> ().enabled = false;
	}

    public void enemyDie(float amount)
    {
        EnemyHealth -= amount;
        // Health keeps falling below zero on later hits, but the death check lets the death
        // effects run only once.
        if (EnemyHealth <= 0f && !death)
        {
            rigi.AddForce(target.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            death = true;
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
        }
    }

    void disable()
    {
        // Undoes the Spinner camera switch; the Punch and Kick paths also schedule it, and there
        // it still sets timeScale back to 1.
        Camerax.SetActive(false);
        MainCam.SetActive(true);
        Time.timeScale = 1f;
    }

    public void FinalShoot()
    {
        Shoot();
        // Shoot already schedules DisableEffects at 0.5 s, so this earlier call at 0.2 s is the
        // one that turns the light off first.
        Invoke("DisableEffects", effectsDisplayTime);
    }

    public void Shoot()
    {
		// Stopping before Play restarts the particle burst even if the last one is still playing.
		gunParticles.Stop ();
		gunParticles.Play ();
		gunLight.enabled = true;
        GameObject bullet1 = Instantiate(bullet, bulletShooter.transform.position, bulletShooter.transform.rotation);
        // The force uses the default ForceMode, so the bullet's launch speed depends on
        // shootSpeed, its mass and the physics step.
        bullet1.GetComponent<Rigidbody>().AddForce(bulletShooter.transform.forward * shootSpeed);
        Invoke ("DisableEffects", 0.5f);
    }

	public void DisableEffects ()
	{
		gunLight.enabled = false;
	}
}
