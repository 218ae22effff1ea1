/*
 * Moves one enemy across a layered lane and settles how it reacts to items and to the Blocks
 * object. Start gives it a random depth layer, position and scale. FixedUpdate first pauses the
 * game for a one-off tutorial prefab the first time the enemy's body is visible and no PlayerPrefs
 * key exists for its id; otherwise it walks left and tests a small sphere at the Front child. The
 * flags attacking, hitting, bye and die, set here and by timed coroutines, decide whether the
 * enemy attacks, waits, flies away or falls. Score and HP changes go to the GamePlay component
 * found by object name.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
    public int enemyId;
    public int Attack, Score;
    public float offset, Speed = 1.0f;
    private Transform frontCheck;
    private bool attacking, bye, die, hitting;
    private Animator anim;
    public bool FREEZE;
    public AudioClip[] audios;
    private bool shownTutor = false;
    void Awake()
    {
        frontCheck = transform.FindChild("Front").transform;
        anim = GetComponent<Animator>();
    }
    void Start () {
        if (FREEZE)
            return;

        // Casting the float range truncates, giving layers 0 to 4 in practice. Example: 2.7
        // becomes layer 2, so y = offset - 2, z = 2 and scale 0.94.
        int _layer = (int)Random.Range(0f, 5f);
        // Dividing by 100 puts the start x between 10 and 11.
        float _x = Random.Range(1000f, 1100f);
        _x /= 100;

        // Nearer layers sit lower: layer 4 gives y = offset, while layer 0 gives offset - 4, and
        // then offset - 4.5 after the extra drop for layers 0 and 1.
        float _y = offset - (4 - _layer);

        if (_layer <= 1)
            _y -= 0.5f;

        transform.localPosition = new Vector3(_x, _y, _layer);
        var _s = 1 - _layer*0.03f;
        transform.localScale = new Vector3(_s, _s, 1);
	}
	void FixedUpdate () {
        if (FREEZE)
            return;

        // shownTutor limits this to once per enemy. Setting timeScale to 0 stops FixedUpdate
        // entirely, so the enemy stays still until something restores the time scale. The
        // PlayerPrefs key is not written here.
        if (!PlayerPrefs.HasKey("Tutor" + enemyId) && transform.FindChild("Body").renderer.isVisible && !shownTutor)
        {
            shownTutor = true;
            Time.timeScale = 0;

            GameObject _g = (GameObject)Instantiate(Resources.Load("Prefab/Tutor/Tutorial" + enemyId));
            _g.transform.parent = GameObject.Find("Main Camera").transform;
            _g.transform.localPosition = new Vector3(0, 0, 0.9f);
        }
        else
        {
        // Both exits follow the fly-off states: die drives x upward past 20, and bye drives z past
        // 300.
        if (transform.localPosition.x > 20 || transform.localPosition.z > 300)
        {
            Destroy(gameObject);
            return;
        }
        // Enemy 11 deals its damage on reaching x < 0.8 rather than on touching Blocks, and it
        // never leaves through Bye.
        if(enemyId==11)
        {
            if(transform.localPosition.x < 0.8)
            {
                // attacking makes the hit happen once; later steps return early and skip all
                // movement.
                if (attacking) return;
                attacking = true;
                rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                GameObject.Find("GamePlay").transform.GetComponent<GamePlay>().setHP(Attack * -1);
                transform.GetComponent<Animator>().SetTrigger("Attack");

                StartCoroutine(FinishedGasDamage());
                return;
            }
        }
        if (bye)
        {
            // The enemy keeps its x and y velocity but recedes in z from the 11 that Bye set until
            // the z > 300 check destroys it.
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, 20f);
            return;
        }
        if (die)
        {
            // A dead enemy flies up and right until x > 20 removes it.
            rigidbody.velocity = new Vector3(20f, 20f, rigidbody.velocity.z);
            return;
        }
        if (frontCheck)
        {
            Collider[] cols = Physics.OverlapSphere(frontCheck.position, 1f);
            foreach (Collider c in cols)
            {
                if (c.tag == "item")
                {
                    // hitting lets one item act at a time. A return here also skips the velocity
                    // update for this step. Every branch that has no effect clears hitting so that
                    // a later item can still act.
                    if (hitting) return;
                    if(!c.gameObject.transform.GetComponent<Item>().UseItem())return;
                    hitting = true;
                    // Item effects by id: 0 sends away enemy 10 and makes enemy 3 fight first; 1
                    // affects 8; 2 affects 1, 8 and 9; 3 adds 2 and 6; 4 adds 5; 5 stops any enemy
                    // for three seconds; 6 calls KillALLExp689 unless this enemy is 689; 7 sends
                    // away any enemy.
                    switch (c.gameObject.transform.GetComponent<Item>().itemId)
                    {
                        case 0:
                            if (enemyId == 3)
                            {
                                rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                                transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(true);
                                StartCoroutine(PCBye());
                            }
                            else if (enemyId == 10)
                            {
                                Bye();
                            }
                            else
                            {
                                hitting = false;
                            }
                            break;
                        case 1:
                            if (enemyId == 8)
                                Bye();
                            else
                                hitting = false;
                            break;
                        case 2:
                            if (enemyId == 1 || enemyId == 8 || enemyId == 9)
                                Bye();
                            else
                                hitting = false;
                            break;
                        case 3:
                            if (enemyId == 1 || enemyId == 2 || enemyId == 6 || enemyId == 8 || enemyId == 9)
                                Bye();
                            else
                                hitting = false;
                            break;
                        case 4:
                            if (enemyId == 1 || enemyId == 2 || enemyId == 6 || enemyId == 8 || enemyId == 9 || enemyId == 5)
                                Bye();
                            else
                                hitting = false;
                            break;
                        case 5:
                            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                            if (enemyId == 3)
                            {
                                transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(true);
                            }
                            StartCoroutine(RoadBlock());
                            break;
                        case 6:
                            // hitting stays true after KillALLExp689, so this enemy ignores
                            // further items.
                            if (enemyId != 689)
                                GameObject.Find("GamePlay").GetComponent<GamePlay>().KillALLExp689();
                            else
                                hitting = false;
                            break;
                        case 7:
                            Bye();
                            break;
                    }
                }
                else if (c.name == "Blocks")
                {
                    // attacking makes the HP damage happen once. FinishedDamage later sends it off
                    // without adding Score.
                    if (attacking) return;
                    // Touching Blocks freezes the enemy and costs Attack HP once; Fight then
                    // starts the three-second exit.
                    attacking = true;
                    rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                    GameObject.Find("GamePlay").transform.GetComponent<GamePlay>().setHP(Attack * -1);
                    Fight();
                    break;
                }
            }
        }
        // Speed is scaled by localScale.x, so farther layers walk slower. Example: layer 4, scale
        // 0.88 and Speed 1 give x velocity -0.88.
        rigidbody.velocity = new Vector3(transform.localScale.x * Speed * -1f, rigidbody.velocity.y, rigidbody.velocity.z);
        }
	}
    IEnumerator PCBye()
    {

        yield return new WaitForSeconds(3f);
        transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(false);

        Bye();
    }
    /// <summary>
    /// Picks a random clip when any are set, turns on the AudioSource, moves the enemy to z 11,
    /// unfreezes it and adds Score; FixedUpdate then carries it away.
    /// </summary>
    void Bye()
    {
        if (transform.GetComponent<AudioSource>() != null)
        {
            if (audios.Length > 0)
            {
                int _i = Random.Range(0, audios.Length);
                transform.GetComponent<AudioSource>().clip = audios[_i];
            }
            transform.GetComponent<AudioSource>().enabled = true;
        }
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 11f);
        rigidbody.constraints = RigidbodyConstraints.None;
        bye = true;
        Debug.Log(Score.ToString());
        GameObject.Find("GamePlay").transform.GetComponent<GamePlay>().setScore(Score);
    }
    /// <summary>
    /// Enemy 689 ignores this. For others, kill adds Score after one second, then tilts the enemy
    /// -45° and sets die.
    /// </summary>
    public void Die()
    {
        if (enemyId == 689)
            return;

        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        StartCoroutine(kill());
    }
    /// <summary>
    /// After three seconds, enemies 3, 4, 7, 10 and 11 leave and score. Others unfreeze and clear
    /// hitting, so they walk on and can meet the same item again.
    /// </summary>
    IEnumerator RoadBlock()
    {
        yield return new WaitForSeconds(3f);
        if (enemyId == 3)
        {
            transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(false);
            Bye();
        }
        else if (enemyId == 4 || enemyId == 7 || enemyId == 10 || enemyId == 11)
            Bye();
        else
        {
            hitting = false;
            rigidbody.constraints = RigidbodyConstraints.None;
        }
    }
    IEnumerator kill()
    {
        yield return new WaitForSeconds(1f);
        rigidbody.constraints = RigidbodyConstraints.None;

        transform.Rotate(new Vector3(0,0,-45));
        die = true;
        GameObject.Find("GamePlay").transform.GetComponent<GamePlay>().setScore(Score);
    }
    /// <summary>
    /// Enemy 3 shows the Fight object under its arm, and every other enemy shows a Fight child on
    /// its root.
    /// </summary>
    void Fight()
    {
        if (enemyId == 3)
        {
            transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(true);
            StartCoroutine(FinishedDamage());
        }
        else
        {
            transform.FindChild("Fight").gameObject.SetActive(true);
            StartCoroutine(FinishedDamage());
        }
    }
    /// <summary>
    /// Leaves the way Bye does, but without audio or Score, so a Blocks attack earns nothing.
    /// </summary>
    IEnumerator FinishedDamage()
    {
        yield return new WaitForSeconds(3f);
        if (enemyId == 3)
            transform.FindChild("Body").transform.FindChild("ArmL").transform.FindChild("Hand").transform.FindChild("Fight").gameObject.SetActive(false);
        
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 11f);
        bye = true;
        rigidbody.constraints = RigidbodyConstraints.None;
    }
    /// <summary>
    /// The body hides 1.5 seconds after the gas attack, and the object is destroyed 5 seconds
    /// later, 6.5 seconds in all.
    /// </summary>
    IEnumerator FinishedGasDamage()
    {
        yield return new WaitForSeconds(1.5f);
        transform.FindChild("Body").gameObject.SetActive(false);

        StartCoroutine(FinishedGasDismiss());
    }
    IEnumerator FinishedGasDismiss()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }
}
