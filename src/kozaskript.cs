/*
 * Runs a timed round in which a CharacterController character rams objects for score. Start
 * launches a three-second countdown coroutine that hides the controls, then sets timerBezi so
 * Update counts down the 180-second timer; when it runs out, the best score goes to PlayerPrefs
 * and the end panel is shown. skok chains skokx, skok2 and skok3 through Invoke to open a window
 * in which skokAktivni is set, and OnCollisionEnter uses that window to push and blast what it
 * hits. Forward hits build a pending score that vypniDolniLabel and vypniDolniLabel2 bank with a
 * multiplier, while interstitial ads are polled each second until one is shown.
 */
using UnityEngine;
using System.Collections;

public class kozaskript : MonoBehaviour
{
    CharacterController controller;
    Vector3 moveDirection = Vector3.zero;

    public float gravity = 2.0f;
    public float jumpSpeed = 0.8f;
    private bool Reklama;
    public GameObject[] reklamy;

    private bool pauzaBool;
    public GameObject[] ovladani;
    public GameObject[] pauseObj;
    private bool skokAktivni;
    private bool skokBezi;
    private bool skokZastavit;
    public ETCJoystick joystick;
    public AudioClip[] klipy;
    public GameObject[] Partikly;
    public GameObject[] ragdoly;
    public UILabel[] labely;
    public GameObject objDole;
    private string posledniObjNazev;
    private int aktualniSkore;
    private int konecnySkore;
    private bool posun;
    public UILabel odpocetCasuLabel;
    private string cas;
    private bool timerBezi;
    public UILabel odpocetLabel;
    private bool reklama2 = true;
    private Vector3 MovePosition;
    public GameObject jumpLabel;
    private bool konec;
    GameObject player1;
    [HideInInspector]
    public bool isRemote;
    public GameObject[] konecHry;
    /// <summary>
    /// Multiplier for the pending score; it starts at 1 and is reset to 1 each time the pending
    /// score is banked.
    /// </summary>
    private int nasobek = 1;

    /// <summary>
    /// Round length in seconds. Update lowers it by scaled time, so it halts while Time.timeScale
    /// is 0.
    /// </summary>
    private float timer = 180.00f;


    /// <summary>
    /// Private blast values read by exploze on every ram hit, so they cannot be tuned in the
    /// Inspector.
    /// </summary>
    float explosionRadius = 2F;
    float explosionPower = 850F;
    float explosionDamage = 250.0F;
    float explosionTimeout = 2.5F;

    private void Awake()
    {
        // A 16:10 screen (1.6) falls into the 3:2 branch; only aspects below 1.5, such as 4:3
        // (about 1.33), move jumpLabel.
        if (Camera.main.aspect >= 1.7)
        {
            Debug.Log("16:9");
        }
        else if (Camera.main.aspect >= 1.5)
        {
            Debug.Log("3:2");
        }
        else
        {
            Debug.Log("4:3");
            jumpLabel.transform.localPosition = new Vector2(-32.2f, 65f);
        }

    }
    void Start()
    {
        // First poll comes at 0.5 s, then one every second until showAd cancels the repeat after a
        // successful show.
        InvokeRepeating("showAd", 0.5f, 1f);

        Animation animation = GetComponent<Animation>();
        foreach (AnimationState state in animation)
        {
            state.speed = 1.5f;
        }
        labely[1].text = konecnySkore.ToString();

        controller = GetComponent<CharacterController>();
        // Integer Random.Range excludes its upper bound, so the sound plays after 5 to 14 seconds;
        // bekot re-arms itself the same way.
        Invoke("bekot", Random.Range(5, 15));
        StartCoroutine(odpocet());

    }

    IEnumerator odpocet()
    {
        // Controls and pause buttons stay hidden for the three one-second steps, so the player
        // cannot move or pause before timerBezi is set.
        pauseObj[1].SetActive(false);
        pauseObj[2].SetActive(false);
        ovladani[0].SetActive(false);
        ovladani[1].SetActive(false);
        yield return new WaitForSeconds(1);
        odpocetLabel.text = "2";
        yield return new WaitForSeconds(1);
        odpocetLabel.text = "1";
        yield return new WaitForSeconds(1);
        odpocetLabel.gameObject.SetActive(false);
        timerBezi = true;
        pauseObj[1].SetActive(true);
        pauseObj[2].SetActive(true);
        ovladani[0].SetActive(true);
        ovladani[1].SetActive(true);
    }
    void bekot()
    {
        GetComponent<AudioSource>().Play();
        Invoke("bekot", Random.Range(5, 15));
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            skok();
        }
        if (timerBezi == true)
        {
            if (timer >= 0)
            {
                int sec = Mathf.FloorToInt(timer % 60);
                int min = Mathf.FloorToInt((timer / 60) % 60);

                // Format index 1 selects sec. For timer 179.5 this gives sec 59, min 2 and the
                // text 2:59.
                cas = "" + min + (string.Format(":{1:00}", min, sec));
                odpocetCasuLabel.text = cas;

                timer = timer - 1.00f * Time.deltaTime;
                // The round ends once the timer drops below 1, so the last value shown is normally
                // 0:01.
                if (timer <1)
                {
                    timerBezi = false;
                    // Only a higher total replaces the stored best; GetInt returns 0 for a missing
                    // key, so the first positive total is saved.
                    if (PlayerPrefs.GetInt("skore") < konecnySkore)
                    {
                        PlayerPrefs.SetInt("skore", konecnySkore);
                    }
                    
                    
                    konec = true;
                    pauseObj[1].SetActive(false);
                    pauseObj[2].SetActive(false);
                    ovladani[0].SetActive(false);
                    ovladani[1].SetActive(false);
                    konecHry[0].SetActive(true);
                    konecHry[1].GetComponent<UILabel>().text = "SCORE "+konecnySkore;
                }
            }
        }
        // Forward joystick speed is 15 while the ram is active, 0 in its first 0.1 s and 8.5 otherwise.
        if (controller.isGrounded)
        {
            if (skokAktivni == true)
            {
                // While skokAktivni is set, each grounded frame resets vertical speed upward, so
                // the character hops repeatedly during the ram window.
                moveDirection.y = jumpSpeed;
                joystick.axisY.speed = 15;
            }
            else if (skokZastavit == false)
            {
                joystick.axisY.speed = 8.5f;
            }
        }

        // Only the y component of moveDirection is ever set, so this Move applies just the hop and
        // gravity.
        moveDirection.y -= gravity * Time.deltaTime;

        controller.Move(moveDirection * Time.deltaTime);
    }
    public void pohyb()
    {
        if(skokAktivni==false)
        {
            GetComponent<Animation>().Play("run");
        }
        
    }
    public void pohyb2()
    {
        GetComponent<Animation>().Play("idleBreathe");
    }

    public void pauza()
    {
        // reklama2 limits this to the first pause, and showAd still returns early if an ad was
        // shown in the last 30 s.
        if (reklama2 == true)
        {
            showAd();
            reklama2 = false;
        }
        pauzaBool = !pauzaBool;
        if (pauzaBool == true)
        {
            pauseObj[0].SetActive(true);
            pauseObj[1].SetActive(false);
            pauseObj[2].SetActive(false);
            ovladani[0].SetActive(false);
            ovladani[1].SetActive(false);
            // A timeScale of 0 freezes the deltaTime-based timer and gravity, as well as pending
            // Invoke calls, which run on scaled time.
            Time.timeScale = 0;
        }
        else
        {
            pauseObj[0].SetActive(false);
            pauseObj[1].SetActive(true);
            pauseObj[2].SetActive(true);
            ovladani[0].SetActive(true);
            ovladani[1].SetActive(true);
            Time.timeScale = 1;
        }

    }

    public void showAd()
    {
        if (Reklama == true)
        {
            return;
        }
        if (Heyzap.HZInterstitialAd.IsAvailable())
        {
            Heyzap.HZInterstitialAd.Show();
            Reklama = true;
            // After this the repeating poll from Start no longer calls showAd.
            CancelInvoke("showAd");
            Fetch();
            Invoke("ReklamaFalse", 30f);
        }
    }

    void ReklamaFalse()
    {
        Reklama = false;
    }

    void Fetch()
    {
        Heyzap.HZVideoAd.Fetch();
    }

    public void tomenu()
    {
        Application.LoadLevel("menu");
    }
    /// <summary>
    /// Ram sequence. At 0 s forward speed stops and ramAttack plays. At 0.1 s skokx arms
    /// skokAktivni. At 0.7 s skok2 disarms it. At 1 s skok3 clears skokBezi, so a new ram can start
    /// only after a full second.
    /// </summary>
    public void skok()
    {
        if (skokBezi == true)
        {
            return;
        }
        joystick.axisY.speed = 0;
        CancelInvoke("skok2");

        Invoke("skok3", 1f);
        Invoke("skok2", 0.7f);
        skokBezi = true;
        // skokZastavit stops Update from restoring speed 8.5 during the first 0.1 s; skokx clears
        // it.
        skokZastavit = true;
        GetComponent<Animation>().Play("ramAttack");
        Invoke("skokx", 0.1f);
    }

    public void skokx()
    {
        skokZastavit = false;
        skokAktivni = true;
        joystick.axisY.speed = 8.5f;
    }
    public void skok2()
    {

        skokAktivni = false;
        // Run plays when the stick is pushed forward at all or back past -0.1; small backward
        // values count as idle.
        if (joystick.axisY.axisValue > 0 || joystick.axisY.axisValue < -0.1)
        {
            GetComponent<Animation>().Play("run");
        }
        else
        {
            GetComponent<Animation>().Play("idleBreathe");
        }
    }

    void skok3()
    {

        skokBezi = false;
        if (joystick.axisY.axisValue > 0 || joystick.axisY.axisValue < -0.1)
        {
            GetComponent<Animation>().Play("run");
        }
        else
        {
            GetComponent<Animation>().Play("idleBreathe");
        }
    }

    void exploze()
    {
        Vector3 explosionPosition = transform.position;

        // Each collider in range gets ApplyDamage, scaled down by the distance from the character
        // to its nearest bounds point.
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        foreach (Collider hit in colliders)
        {
            Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPosition);
            float distance = Vector3.Distance(closestPoint, explosionPosition);

            // Example: a bounds point 0.5 away gives 1 - 0.25 = 0.75, times 250 = 187.5 damage; at
            // 2 or more the damage is 0.
            float hitPoints = 1.0f - Mathf.Clamp01(distance / explosionRadius);
            hitPoints *= explosionDamage;

            if (!isRemote)
            {
                hit.SendMessageUpwards("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
            }
        }


        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        foreach (Collider hit in colliders)
        {
            if (hit.GetComponent<Rigidbody>())
                hit.GetComponent<Rigidbody>().AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3.0F);
        }
    }
    /// <summary>
    /// While skokAktivni is set, the hit object must have a Rigidbody. Scored tags need an
    /// AudioSource, and "male"/"female" also need vypniPostavu.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (skokAktivni == true)
        {
            // The force takes the character's local x and z times 3, with a fixed 70 upward, and
            // is followed by the area blast.
            other.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(gameObject.transform.localPosition.x * 3, 70, gameObject.transform.localPosition.z * 3));
            exploze();
        }
        // All scoring and tag effects below need the stick pushed forward past 0.6.
        if(joystick.axisY.axisValue>0.6f)
        {
        if (other.gameObject.tag == "wood" || other.gameObject.tag == "voda" || other.gameObject.tag == "exploze" || other.gameObject.tag == "male" || other.gameObject.tag == "female")
        {
            // posun stays set while the pending label animates out, so hits during that second are
            // not scored.
            if (posun == false)
            {
                objDole.GetComponent<UISprite>().enabled = true;
                labely[0].GetComponent<UILabel>().enabled = true;
                objDole.SetActive(true);
                other.gameObject.GetComponent<AudioSource>().Play();
                // Adds 5 to 24 points on every qualifying hit, including repeat hits on the same
                // object.
                aktualniSkore = aktualniSkore + Random.Range(5, 25);
                // Only a new object name raises the multiplier and restarts the 2 s banking delay.
                // Hitting A, B, A gives nasobek 4, while A, A gives 2.
                if (posledniObjNazev != other.gameObject.name)
                {
                    posledniObjNazev = other.gameObject.name;
                    nasobek++;
                    CancelInvoke("vypniDolniLabel");
                    Invoke("vypniDolniLabel", 2);
                }

                labely[0].text = "" + nasobek + "X" + aktualniSkore;
            }
        }
        // These checks run after scoring, so the original tag still counts there. Retagging to
        // wood makes the particles spawn only once per object.
        if (other.gameObject.tag == "voda")
        {
            Instantiate(Partikly[0], other.transform.position, Quaternion.identity);
            other.gameObject.tag = "wood";
        }
        if (other.gameObject.tag == "exploze")
        {
            Instantiate(Partikly[1], other.transform.position, Quaternion.identity);
            other.gameObject.tag = "wood";
        }
        if (other.gameObject.tag == "male")
        {
            GameObject ragdoll = (GameObject)Instantiate(ragdoly[1], other.transform.position, Quaternion.identity);
            other.gameObject.GetComponent<AudioSource>().Play();
            Destroy(ragdoll, 4f);
            other.gameObject.GetComponent<vypniPostavu>().vypni();
        }
        if (other.gameObject.tag == "female")
        {
            GameObject ragdoll = (GameObject)Instantiate(ragdoly[0], other.transform.position, Quaternion.identity);
            other.gameObject.GetComponent<AudioSource>().Play();
            Destroy(ragdoll, 4f);
            other.gameObject.GetComponent<vypniPostavu>().vypni();
        }
        }

    }
    void vypniDolniLabel()
    {
        // Blocks scoring until vypniDolniLabel2 runs one second later.
        posun = true;

        objDole.GetComponent<Animation>().Play("LabelDole");
        Invoke("vypniDolniLabel2", 1f);

    }
    void vypniDolniLabel2()
    {
        objDole.GetComponent<Animation>().Play("LAbelDoleZnova");
        
        objDole.GetComponent<UISprite>().enabled = false;
        labely[0].GetComponent<UILabel>().enabled = false;
        posun = false;
        // Banks the pending score times the multiplier: 30 points with nasobek 3 add 90.
        konecnySkore = konecnySkore + (aktualniSkore * nasobek);
        // konec keeps the total label from changing once the round has ended.
        if(konec==false)
        {
			labely[1].text = konecnySkore.ToString();
        }
        
        aktualniSkore = 0;
        nasobek = 1;
    }
}
