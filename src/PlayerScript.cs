/*
 * Drives a player character by turning input into Animator parameters and running its attacks,
 * effects and damage handling. Update handles idle dancing and a keyboard punch. LateUpdate reads
 * the ETCInput axes and sets the run, turn and jump flags. Public methods, called from UI buttons
 * or by name, start punches, kicks, magic effects and spinner throws. Trigger hits tagged EPunch
 * or EKick, collisions tagged Bullet and takeDamage all lower the shared currentHealth the same
 * way. Invoke finds its delayed steps by method-name string, so renaming those methods breaks the
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    [Header("Health")]
    public GameObject groundBreak;
    [Header("Modifier Variables")]
    public float speed = 10.0f;
    public float jumpSpeed = 100.0f;
    public int startingHealth = 100;
    public float flashSpeed = 5f;
    public Color flashColor = new Color(1f, 0f, 0f, 0.1f);
    /// <summary>
    /// Damage taken per trigger or Bullet hit; with startingHealth 100 and amount 5, the twentieth
    /// hit brings health to 0.
    /// </summary>
    public int amount = 5;
    /// <summary>
    /// Rate at which the idle timer grows per second; at 1.0 the dance starts after just over 7
    /// idle seconds.
    /// </summary>
    public float idleTime = 1.0f;
    public float shootSpeed = 100;
    public float rayheight = 5;
    /// <summary>
    /// Throws left, shown in spinnerText; each throw launches three spinners.
    /// </summary>
    public float spinnerNumber = 15;
    [Header("References")]
    private float h;
    public float v;
    private Rigidbody rigi;
    private Animator anim;
    public HulkAnimationStates currentState;
    private EnemyScript enemy;
    public EnemyAnimationStates enemyStates;
    public int currentHealth;
    public Slider healthSlider;
    public Slider rageSlider;
    public Image DamageImage;
    public bool damage;
    public int random;
    public GameObject youLose, Controls;
    public bool grounded, readytoLand;
    public ParticleSystem par1;
    public ParticleSystem par2;
    public ParticleSystem par3;
    public GameObject punch, kick;
    public GameObject punchButton;
    public GameObject kickButton;
    public float timer;
    public CharacterController cc;
    /// <summary>
    /// While true, LateUpdate leaves the Jump flag and flyingButton as they are.
    /// </summary>
    public bool flying;
    public GameObject flyingButton;
    public GameObject spinner, spinner2, spinner3;
    public GameObject spinnerShooter, spinnerShooter2, spinnerShooter3;
    public GameObject rayCaster;
    public GameObject playerCam, mainCam;
    public bool LockedOn;
    public Text spinnerText;
    public GameObject Effect1;
    public GameObject Effect2;
    public GameObject Effect3;
    public GameObject Effect4;
    public GameObject Effect5;
    public GameObject Effect6;
    public GameObject Effect7;
    public GameObject Effect8;
    public GameObject Effect9;
    public GameObject Effect10;
    public GameObject Effect11;
    public GameObject Effect12;
    public GameObject Effect13;
    public GameObject Effect14;
    public GameObject Effect15;
    public GameObject EffectBtn1;
    public GameObject EffectBtn2;
    public GameObject EffectBtn3;
    public GameObject EffectBtn4;
    public GameObject EffectPanel;
    public GameObject PunchCollider, KickCollider;


    // Use this for initialization
    void Awake()
    {
        currentHealth = startingHealth;
        // spinnerText must be assigned in the Inspector, because Awake writes to it before any
        // other method runs.
        spinnerText.text = spinnerNumber.ToString();
    }


    // Use this for initialization
    void Start()
    {
        // LateUpdate reads cc and anim every frame, so it depends on these being cached here.
        cc = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        rigi = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        spinnerText.text = spinnerNumber.ToString();
        if (currentState == HulkAnimationStates.Idle)
        {
            // The timer grows only in the Idle state; for example, with idleTime 1 it passes 7
            // after about seven seconds of idling.
            timer += idleTime * Time.deltaTime;
            if (timer > 7)
            {
                anim.SetBool("Dance", true);
            }
            // Only positive axis values reset the timer; input to the left or backward does not
            // stop the dance here.
            if (h > 0 || v > 0)
            {
                timer = 0;
                anim.SetBool("Dance", false);
            }
        }
        // Any action state clears the idle timer, so the dance count starts again from zero once
        // the player is back in Idle.
        if (currentState == HulkAnimationStates.Punch || currentState == HulkAnimationStates.Kick || currentState == HulkAnimationStates.Jump
            || currentState == HulkAnimationStates.Gothit || currentState == HulkAnimationStates.Jump)
        {
            timer = 0;
            anim.SetBool("Dance", false);
        }

        // GetKey stays true every frame the key is held, so the Punch trigger is set again on each
        // of those frames.
        if (Input.GetKey("x"))
        {
            Debug.Log("Punch");
            anim.SetTrigger("Punch");
        }
    }

    private void FixedUpdate()
    {
    }

    #region Effects
    public void EffectPanelTurnOn()
    {
        if (!EffectPanel.activeSelf)
        {
            EffectPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Values 1 to 4 leave exactly one of the four buttons visible; any other value leaves the
    /// buttons unchanged, and the panel is closed in every case.
    /// </summary>
    public void ChangeMagicEffect(int effect)
    {
        if (effect == 1)
        {
            EffectBtn1.SetActive(true);
            EffectBtn2.SetActive(false);
            EffectBtn3.SetActive(false);
            EffectBtn4.SetActive(false);
        }
        else if (effect == 2)
        {
            EffectBtn1.SetActive(false);
            EffectBtn2.SetActive(true);
            EffectBtn3.SetActive(false);
            EffectBtn4.SetActive(false);
        }
        else if (effect == 3)
        {
            EffectBtn1.SetActive(false);
            EffectBtn2.SetActive(false);
            EffectBtn3.SetActive(true);
            EffectBtn4.SetActive(false);
        }
        else if (effect == 4)
        {
            EffectBtn1.SetActive(false);
            EffectBtn2.SetActive(false);
            EffectBtn3.SetActive(false);
            EffectBtn4.SetActive(true);
        }
        if (EffectPanel.activeSelf)
        {
            EffectPanel.SetActive(false);
        }
    }
    #endregion

    // Update function which updates after the original update function to ensure smoother animation transitions
    void LateUpdate()
    {
        // These axis values also feed Update's idle check one frame later.
        h = ETCInput.GetAxis("Horizontal");
        v = ETCInput.GetAxis("Vertical");
        if (cc.isGrounded && v != 0)
        {
            anim.SetBool("Run", true);
            anim.SetBool("TurnRight", false);
            anim.SetBool("TurnLeft", false);
        }
        if (cc.isGrounded && v == 0 && h == 0)
        {
            anim.SetBool("Run", false);
            anim.SetBool("TurnRight", false);
            anim.SetBool("TurnLeft", false);
        }
        // Run is not changed in this branch, so it keeps the value it had before.
        if (cc.isGrounded && v == 0 && h > 0)
        {
            anim.SetBool("TurnRight", true);
        }
        if (cc.isGrounded && v == 0 && h < 0)
        {
            anim.SetBool("TurnLeft", true);
        }

        // While airborne and not flying, the jump pose and the flying button show; landing clears
        // both, and when flying is true neither block runs.
        if (!cc.isGrounded && !flying)
        {
            anim.SetBool("Jump", true);
            flyingButton.SetActive(true);
        }
        if (cc.isGrounded && !flying)
        {
            anim.SetBool("Jump", false);
            flyingButton.SetActive(false);
        }

    }

    /// <summary>
    /// Plays the clip at once and arms the right-hand collider for 1.2 seconds.
    /// </summary>
    public void Punch()
    {
        anim.Play("cross_punch");
        OnOffCollider(1);
    }

    public void Kick()
    {
        anim.Play("kicking");
        OnOffCollider(2);
    }

    #region Effects
    /// <summary>
    /// Each case first checks that an effect object is inactive, so pressing again while it is
    /// visible does nothing. Effects that nothing turns off, such as Effect1, Effect2 and Effect8,
    /// block their case from replaying until something else deactivates them. Values not listed,
    /// such as 13 to 15, do nothing.
    /// </summary>
    public void MajicEffect1(int i)
    {

        if (i == 1)
        {
            if (!Effect1.activeSelf)
            {
                anim.Play("Attack1");
                Invoke("PlayAnim1", 0.5f);
            }
        }
        else if (i == 2)
        {
            if (!Effect2.activeSelf)
            {
                anim.Play("Attack2");
                Invoke("PlayAnim2", 0.5f);
            }
        }
        else if (i == 3)
        {
            if (!Effect3.activeSelf)
            {
                anim.Play("Attack3");
                Invoke("PlayAnim3", .1f);
            }
        }
        else if (i == 4)
        {
            if (!Effect4.activeSelf)
            {
                anim.Play("Attack4");
                Invoke("PlayAnim4", 1.2f);
            }
        }
        else if (i == 5)
        {
            if (!Effect8.activeSelf)
            {
                anim.Play("Attack5");
                Invoke("PlayAnim5", 1f);
            }
        }
        else if (i == 6)
        {
            // Case 6 activates Effect4 at once instead of after a delay.
            if (!Effect4.activeSelf)
            {
                anim.Play("Attack6");
                Effect4.SetActive(true);
            }
        }
        else if (i == 7)
        {
            if (!Effect13.activeSelf)
            {
                anim.Play("Attack7");
                Effect13.SetActive(true);
                Invoke("TurnOffAnim7", 4.5f);
            }
        }
        else if (i == 8)
        {
            if (!Effect14.activeSelf)
            {
                anim.Play("Attack8");
                Invoke("PlayAnim8", 1.15f);
            }
        }
        else if (i == 9)
        {
            if (!Effect15.activeSelf)
            {
                anim.Play("Attack9");
                Invoke("PlayAnim9", 1.3f);
            }
        }
        else if (i == 10)
        {
            if (!Effect10.activeSelf)
            {
                anim.Play("Attack10");
                Effect1.SetActive(true);
            }
        }
        else if (i == 11)
        {
            if (!Effect11.activeSelf)
            {
                anim.Play("Attack11");
                Effect1.SetActive(true);
            }
        }
        else if (i == 12)
        {
            if (!Effect12.activeSelf)
            {
                anim.Play("Attack12");
                Effect1.SetActive(true);
            }
        }
        else if (i == 16)
        {
            if (!Effect7.activeSelf)
            {
                anim.Play("Attack6");
                Effect7.SetActive(true);
                Invoke("PlayAnim16", 0.5f);
            }
        }

    }

    void PlayAnim1()
    {
        Effect1.SetActive(true);
    }
    void PlayAnim2()
    {
        Effect2.SetActive(true);
    }
    /// <summary>
    /// With the 0.1 second delay from case 3, Effect12 is shown from 0.1 to 2.9 seconds after the
    /// press.
    /// </summary>
    void PlayAnim3()
    {
        Effect12.SetActive(true);
        Invoke("TurnOffAnim3", 2.8f);
    }

    void TurnOffAnim3()
    {
        Effect12.SetActive(false);
    }

    /// <summary>
    /// After case 4's 1.2 second delay, Effect10 is shown from 1.2 to 2.7 seconds.
    /// </summary>
    void PlayAnim4()
    {
        Effect10.SetActive(true);
        Invoke("TurnOffAnim4", 1.5f);
    }

    void TurnOffAnim4()
    {
        Effect10.SetActive(false);
    }

    void PlayAnim5()
    {
        Effect8.SetActive(true);
    }

    void PlayAnim6()
    {
        Effect4.SetActive(true);
    }
    void TurnOffAnim7()
    {
        Effect13.SetActive(false);
    }
    void PlayAnim8()
    {
        Effect14.SetActive(true);
    }
    /// <summary>
    /// After case 9's 1.3 second delay, Effect15 is visible until 6.3 seconds after the press.
    /// </summary>
    void PlayAnim9()
    {
        Effect15.SetActive(true);
        Invoke("TurnOffAnim9", 5f);
    }
    void TurnOffAnim9()
    {
        Effect15.SetActive(false);
    }

    void PlayAnim16()
    {
        Effect7.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Enemy hit volumes must be triggers for this path to run. Health can drop below zero, and
    /// every further hit runs the death block again.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "EPunch" || other.gameObject.tag == "EKick")
        {
            // The integer overload excludes the upper bound, so random is 0 or 1.
            random = Random.Range(0, 2);
            anim.Play("Hitimpact");
            currentHealth -= amount;
            healthSlider.value = currentHealth;
            if (currentHealth <= 0)
            {
                anim.SetBool("Death", true);
                Controls.SetActive(false);
                youLose.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The amount parameter hides the field, so the caller's value is subtracted, not the
    /// Inspector's amount.
    /// </summary>
    public void takeDamage(int amount, Vector3 hitpoint)
    {
        anim.Play("Hitimpact");
        currentHealth -= amount;
        healthSlider.value = currentHealth;
        if (currentHealth <= 0)
        {
            anim.SetBool("Death", true);
            Controls.SetActive(false);
            youLose.SetActive(true);
        }
    }
    // Function to make the player jump
    public void Jump()
    {
        // When grounded and not flying, LateUpdate sets Jump back to false in the same frame; the
        // punch and kick buttons stay hidden.
        anim.SetBool("Jump", true);
        punchButton.SetActive(false);
        kickButton.SetActive(false);
    }


    /// <summary>
    /// Runs only for non-trigger contact; a Bullet costs the same amount as an enemy punch or kick.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Bullet")
        {
            anim.Play("Hitimpact");
            currentHealth -= amount;
            healthSlider.value = currentHealth;
            if (currentHealth <= 0)
            {
                anim.SetBool("Death", true);
                Controls.SetActive(false);
                youLose.SetActive(true);
            }
        }
    }

    /// <summary>
    /// These toggle the colliders on the punch and kick objects, which are separate from the hand
    /// and foot SphereColliders used by OnOffCollider.
    /// </summary>
    void CollisionOn()
    {
        punch.GetComponent<Collider>().enabled = true;

    }
    void CollisionOff()
    {
        punch.GetComponent<Collider>().enabled = false;

    }

    void CollisionOnK()
    {
        kick.GetComponent<Collider>().enabled = true;

    }
    void CollisionOffK()
    {
        kick.GetComponent<Collider>().enabled = false;

    }

    void particlePlay()
    {
        par1.Play();
        par2.Play();
        par3.Play();
    }
    /// <summary>
    /// Deactivates the object groundBreak refers to, not the copies spawned by ground.
    /// </summary>
    void waitG()
    {
        groundBreak.SetActive(false);
    }

    void particlePlay2()
    {
        par1.Play();
        par2.Play();
        par3.Play();
    }
    void ground()
    {
        GameObject temp;
        // Each call leaves a copy at the player's position, and each copy is destroyed after 5
        // seconds.
        temp = Instantiate(groundBreak, transform.position, Quaternion.identity);
        Destroy(temp, 5);
    }

    void downForce()
    {

        // Uses the default Force mode, so jumpSpeed acts as a continuous force applied for one
        // physics step, not as a speed.
        rigi.AddForce(Vector3.down * jumpSpeed);
    }

    #region Spinners

    //Method to activate the animation shooting
    public void animate()
    {
        // The trigger fires only while throws remain; the count itself is lowered in Throw.
        if (spinnerNumber != 0)
        {
            anim.SetTrigger("Throw");
        }
    }

    //Method to shoot objects from the animation
    public void Throw()
    {
        // Throw does not check the count itself, so calling it directly can push spinnerNumber
        // below zero.
        spinnerNumber--;
        GameObject Spinner = Instantiate(spinner, spinnerShooter.transform.position, transform.rotation);
        Spinner.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed);
        GameObject Spinner2 = Instantiate(spinner2, spinnerShooter2.transform.position, transform.rotation);
        Spinner2.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed);
        GameObject Spinner3 = Instantiate(spinner3, spinnerShooter3.transform.position, transform.rotation);
        Spinner3.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed);
        RaycastHit hit;
        Ray ray = new Ray(rayCaster.transform.position, rayCaster.transform.forward);
        Debug.DrawRay(rayCaster.transform.position, rayCaster.transform.forward * rayheight);
        // The ray reaches rayheight units, 5 by default, from rayCaster along its forward
        // direction.
        if (Physics.Raycast(ray, out hit, rayheight))
        {
            if (hit.collider.tag == "Target")
            {
                // GameObject.Find returns only active objects, so CameraX must already be active
                // to be found. Time.timeScale 0.2 then runs the game at one fifth of normal speed.
                playerCam = GameObject.Find("CameraX");
                playerCam.GetComponent<Camera>().enabled = true;
                Time.timeScale = 0.2f;
                mainCam.SetActive(false);
                playerCam.SetActive(true);
            }
        }
    }
    #endregion

    #region Colliders
    /// <summary>
    /// Looks up each bone by name on every call. A collider is enabled only if it is currently off,
    /// so repeated presses do not queue extra turn-off calls: 1 arms the right hand for 1.2
    /// seconds, 2 arms the right foot for 1.4 seconds, and other values do nothing.
    /// </summary>
    public void OnOffCollider(int i)
    {
        if (i == 1)
        {
            if (!GameObject.Find("Iron_Man:RightHand").GetComponent<SphereCollider>().enabled)
            {
                GameObject.Find("Iron_Man:RightHand").GetComponent<SphereCollider>().enabled = true;
                Invoke("TurnOffPunch", 1.2f);
            }
        }
        else if (i == 2)
        {
            if (!GameObject.Find("Iron_Man:RightFoot").GetComponent<SphereCollider>().enabled)
            {
                GameObject.Find("Iron_Man:RightFoot").GetComponent<SphereCollider>().enabled = true;
                Invoke("TurnOffKick", 1.4f);
            }
        }
    }
    
    public void TurnOffPunch()
    {
        GameObject.Find("Iron_Man:RightHand").GetComponent<SphereCollider>().enabled = false;
    }

    public void TurnOffKick()
    {
        GameObject.Find("Iron_Man:RightFoot").GetComponent<SphereCollider>().enabled = false;
    }

    #endregion
}
