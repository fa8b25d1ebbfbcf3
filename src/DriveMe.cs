/*
 * Runs a vehicle that can switch between ground driving and flight, with the flags IsFan,
 * IsFlyCar, IsTriger, DestroyFan and IsMainFan shared between Update, the click handlers, the
 * collision callbacks and the timed coroutines. PlaneTakeClick switches fan mode on, and FanFlag
 * then arms DestroyFan after 3 seconds. Once Update sees 45 km/h or more with IsMainFan unset, it
 * turns off gravity, hands steering from the Player's RCCCarControllerV2 to the joystick, and
 * starts StartSkyFly, which sets IsTriger 3 seconds later. A second click, a CITY or Road hit
 * while IsTriger, or a CITY trigger reverses all of this back to driving. Hard CITY hits count up
 * toward gameOver.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DriveMe : MonoBehaviour {
    /// <summary>
    /// Played when fan mode is switched on and stopped on each return to driving.
    /// </summary>
    public ParticleSystem[] booster;
    /// <summary>
    /// Stopped at Start and played by gameOver from the fourth counted hit.
    /// </summary>
    public ParticleSystem[] Smoke;
    public RawImage planeimg;
    public Texture planegreen;
    public Texture planered;
    /// <summary>
    /// Written each frame by Update as the joystick x offset times 20 on the ground, and as 0 in
    /// flight.
    /// </summary>
    public float currentsteer;
    /// <summary>
    /// Speed in km/h, from the Rigidbody's m/s times 3.6, so 12.5 m/s gives 45, the takeoff
    /// threshold in Update.
    /// </summary>
    public float speed;
    public Transform JoyObject;//조이스틱 오브젝트.

    public GameObject CamObject;

    public bool IsFlyCar;//날으는 지;
    bool IsFan;//선풍기 짚엇니;
    bool IsTriger;//선풍기 작동했니;
    /// <summary>
    /// Set by FanFlag 3 seconds after fan mode starts, and only then do ground hits check for the
    /// FAN-tagged collider.
    /// </summary>
    public bool DestroyFan;
    /// <summary>
    /// Set by Fan.ItsMe on the fan whose Imain is 1; while set, Update never takes off and
    /// StartSkyFly does nothing.
    /// </summary>
    public bool IsMainFan;
    /// <summary>
    /// Forward flight speed, grown by 0.2 per frame from 3 and reset to 3 by PlaneTakeClick and by
    /// the crash landing in OnCollisionEnter.
    /// </summary>
    float moveSkySpeed = 3;
	float moveMaxSpeed =35;
	float moveMinspeed =10;
	/// <summary>
	/// Counts CITY hits at 30 km/h or more; gameOver reacts at 4 and 5.
	/// </summary>
	int collisionCount;//몇번 부딪힘;

    public GameObject joystick;

    GameObject SO;
    BGSound BGS;
    void Start()
    {
        SO = GameObject.Find("ForSound");
        // Every sound call is guarded by BGS, so the vehicle also runs when no ForSound object
        // exists.
        if (SO) BGS = SO.GetComponent<BGSound>();
        if (BGS) BGS.EngineStartEfect();
        foreach (ParticleSystem ps in booster)
        {
            ps.Stop();
        }
        foreach (ParticleSystem ps in Smoke)
        {
            ps.Stop();
        }

        StartCoroutine("joystrickdelay");
    }

    /// <summary>
    /// Expects a Main Camera object with PlayArea, whose booster button stays disabled until
    /// BusterOff runs 10 seconds later.
    /// </summary>
    public void BusterStart()
    {
        GameObject GC = GameObject.Find("Main Camera");
        PlayArea PA = GC.GetComponent<PlayArea>();
        PA.booster.interactable = false;
        if (BGS) BGS.BoosterPlay();
        StartCoroutine("BusterOff");
    }
    IEnumerator BusterOff()
    {
        yield return new WaitForSeconds(10);
        if (BGS) BGS.BoosterStop();
        GameObject GC = GameObject.Find("Main Camera");
        PlayArea PA = GC.GetComponent<PlayArea>();
        PA.booster.interactable = true;
        StopCoroutine("BusterOff");
    }

    IEnumerator joystrickdelay()
    {
        joystick.SetActive(false);
        yield return new WaitForSeconds(0.01f);
        joystick.SetActive(false);
    }

    void Update()
    {
        speed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
        if (!IsFlyCar)//땅에서 네비게이션
        {
            currentsteer = JoyObject.localPosition.x * 20;

            if (IsFan)
            {
                // With fan mode on and IsMainFan unset, 50 km/h takes off while 40 km/h keeps
                // driving.
                if (!IsMainFan && speed >= 45)
                {
                    GetComponent<Rigidbody>().useGravity = false;
                    StartCoroutine("StartSkyFly");
                    // Setting the flag in the same frame moves the next Update into the flight
                    // branch, so takeoff runs only once.
                    IsFlyCar = true;//하늘을 날으자
                    GameObject PC = GameObject.FindWithTag("Player");
                    if (PC)
                    {
                        RCCCarControllerV2 CC = PC.GetComponent<RCCCarControllerV2>();
                        if (CC)
                        {
                            CC.isDrive = false;
                            CC.isSteerControl = false;
                            joystick.SetActive(true);
                        }
                    }
                }
            }
        }
        else //하늘에서 이륙
        {
            currentsteer = 0;
            // From 3, about 160 frames of +0.2 reach 35; after that the value steps back and forth
            // between about 35 and 35.2.
            if (moveSkySpeed <= moveMaxSpeed)
            {
                moveSkySpeed += 0.2f;
            }
            else
            {
                moveSkySpeed -= 0.2f;
            }
            // Translate works in local space, so the vehicle moves along its own nose direction.
            transform.Translate(Vector3.forward * Time.deltaTime * moveSkySpeed);//지속적으로 앞으로나감


            //좌우상하
            float steer = JoyObject.localPosition.x;
            // Degrees per frame, not scaled by deltaTime: a joystick x of 10 gives yaw 5 and roll
            // -5, and a y of 9 gives pitch -3.
            float yaw = steer / 2;
            float roll = -(steer / 2);//틀 수치

            float jumpAngle = JoyObject.localPosition.y;
            float pitch = -jumpAngle / 3;
            transform.Rotate(pitch, yaw, roll);
            if (JoyObject.localPosition.x == 0)
            {
                if (JoyObject.localPosition.y == 0 && IsTriger)//조이스틱 중앙시
                {
                    float Ez = 0;
                    float Ex = 0;
                    // Angles above 180 get 360 as the target, so a pitch of 350 eases up to 360
                    // instead of back across the whole range to 0; only x and z are levelled, and
                    // the heading stays.
                    if (transform.eulerAngles.x > 180) { Ex = 360; }
                    if (transform.eulerAngles.z > 180) { Ez = 360; }
                    Vector3 rot = new Vector3(Ex, transform.eulerAngles.y, Ez);
                    transform.eulerAngles = Vector3.Slerp(transform.eulerAngles, rot, Time.deltaTime * 1);

                }
            }
        }
        // Altitude is capped at 40 in both modes.
        if (transform.position.y > 40)
        {
            transform.position = new Vector3(transform.position.x, 40, transform.position.z);
        }

    }

    public void RestartClick()
    {
        Application.LoadLevel("Main");
    }

    public void PlaneTakeClick()
    {
        if (BGS) BGS.EngineStartEfect();
        // GetInt returns 0 for a missing key, so the first click stores 1 and shows the green
        // icon; the flag flips on each click, separately from IsFan.
        int pa = PlayerPrefs.GetInt("plane");
        if (pa == 0)
        {
            planeimg.texture = planegreen;
            PlayerPrefs.SetInt("plane", 1);
        }
        else
        {
            planeimg.texture = planered;
            PlayerPrefs.SetInt("plane", 0);
        }

        moveSkySpeed = 3;
        if (!IsFan)
        {
            // Plays the clip forward; turning off plays it at speed -1 to run it in reverse.
            gameObject.GetComponent<Animation>()["Take 001"].speed = 1;
            gameObject.GetComponent<Animation>().Play("Take 001");
            foreach (ParticleSystem ps in booster)
            {
                ps.Play();
            }
            IsFan = true;
            StartCoroutine("FanFlag");
        }
        else if (IsFan)
        {
            if (BGS) BGS.EngineStartEfect();
            gameObject.GetComponent<Animation>()["Take 001"].speed = -1;
            gameObject.GetComponent<Animation>().Play("Take 001");
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<Rigidbody>().isKinematic = false;
            foreach (ParticleSystem ps in booster)
            {
                ps.Stop();
            }
            IsFlyCar = false;
            IsFan = false;
            IsTriger=false;
                DestroyFan=false;
            // Stopping the pending coroutines keeps a late StartSkyFly or FanFlag from setting
            // IsTriger or DestroyFan after the vehicle is back on the ground.
            StopCoroutine("StartSkyFly");
            StopCoroutine("FanFlag");
            GameObject PC = GameObject.FindWithTag("Player");
                            if (PC)
                            {
                                RCCCarControllerV2 CC = PC.GetComponent<RCCCarControllerV2>();
                                if (CC)
                                {
                                   CC. isDrive = true;
                                    CC.isSteerControl = true;
                                    joystick.SetActive(false);
                                }
                            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only CITY or Road hits can touch the fan or end a flight; the damage count below checks
        // CITY separately.
        if(collision.gameObject.tag == "CITY"||collision.gameObject.tag == "Road")
        {
            
        if (BGS) BGS.EngineStartEfect();
       
        if (DestroyFan)//부딪힌것이 fan이면
        {
            // thisCollider is this vehicle's own collider in the contact, so the FAN tag is looked
            // for on the vehicle's own part.
            if (collision.contacts[0].thisCollider.gameObject.tag == "FAN")//선풍기 벽면인지 확인
            {
            // ItsMe runs synchronously and may set IsMainFan through its DM reference, so the
            // check just below can see the new value in the same call.
            Fan FF = collision.contacts[0].thisCollider.gameObject.GetComponentInChildren<Fan>();
            if (FF != null) FF.ItsMe();
            if (IsMainFan)
            {
                // The wings fold and the icon and stored flag go back to red, as in a crash landing.
                planeimg.texture = planered;
                PlayerPrefs.SetInt("plane", 0);
                gameObject.GetComponent<Animation>()["Take 001"].speed = -1;
                gameObject.GetComponent<Animation>().Play("Take 001");
                foreach (ParticleSystem ps in booster)
                {
                    ps.Stop();
                }
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Rigidbody>().isKinematic = false;
                IsFlyCar = false;
                IsFan = false;
                IsTriger=false;
                StopCoroutine("StartSkyFly");
                StopCoroutine("FanFlag");
                GameObject PC = GameObject.FindWithTag("Player");
                            if (PC)
                            {
                                RCCCarControllerV2 CC = PC.GetComponent<RCCCarControllerV2>();
                                if (CC)
                                {
                                   CC. isDrive = true;
                                    CC.isSteerControl = true;
                                    joystick.SetActive(false);
                                }
                            }
            }
            }
        }
        //도시에 부딪혀서 하늘에서 내림
        if (IsFan && IsFlyCar)
        {
            // Before StartSkyFly sets IsTriger, 3 seconds into flight, a hit does not end the
            // flight.
            if (IsTriger)
            {
                planeimg.texture = planered;
                PlayerPrefs.SetInt("plane", 0);
                gameObject.GetComponent<Animation>()["Take 001"].speed = -1;
                gameObject.GetComponent<Animation>().Play("Take 001");
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Rigidbody>().isKinematic = false;
                moveSkySpeed = 3;
                foreach (ParticleSystem ps in booster)
                {
                    ps.Stop();
                }
                IsFlyCar = false;
                IsFan = false;
                    IsTriger=false;
                DestroyFan=false;
                StopCoroutine("StartSkyFly");
                StopCoroutine("FanFlag");
                GameObject PC = GameObject.FindWithTag("Player");
                            if (PC)
                            {
                                RCCCarControllerV2 CC = PC.GetComponent<RCCCarControllerV2>();
                                if (CC)
                                {
                                   CC. isDrive = true;
                                    CC.isSteerControl = true;
                                    joystick.SetActive(false);
                                }
                            }
            }
        }
            
        }
        // Each CITY hit leaves a smoke effect for 0.5 seconds; only hits at 30 km/h or more count
        // toward gameOver and add a tire effect kept for 5 seconds.
        if (collision.gameObject.tag == "CITY")
        {
            ContactPoint contact = collision.contacts[0];
            GameObject smoke=Instantiate(Resources.Load("Collide 1"),contact.point,Quaternion.identity) as GameObject;
            Destroy(smoke,0.5f);
            if (speed>=30)
            {
                collisionCount++;
                gameOver();
            GameObject tirepop=Instantiate(Resources.Load("TirePop"),contact.point,Quaternion.identity) as GameObject;
            Destroy(tirepop,5);
            }
        }
    }

    /// <summary>
    /// The fourth counted hit starts the Smoke particles; the fifth spawns a blast chosen by the
    /// object name p_1, p_2 or p_3 plus Bomb_Blast, clears MapSet.IsAccess, starts PlayArea's
    /// game-over coroutines and deactivates the vehicle.
    /// </summary>
    void gameOver()
    {
        if (collisionCount >= 4)
        {
            foreach (ParticleSystem ps in Smoke)
            {
                ps.Play();
            }
            if (collisionCount >= 5)//게임오버
            {
                joystick.SetActive(false);
               
                if (gameObject.name == "p_1")
                    Instantiate(Resources.Load("p_1Blast"), transform.position, transform.rotation);
                else if(gameObject.name == "p_2")
                    Instantiate(Resources.Load("p_2Blast"), transform.position, transform.rotation);
                else if(gameObject.name == "p_3")
                    Instantiate(Resources.Load("p_3Blast"), transform.position, transform.rotation);


                Instantiate(Resources.Load("Bomb_Blast"), transform.position, transform.rotation);
                MapSet.IsAccess = false;                                        
                            GameObject GC = GameObject.Find("Main Camera");
                            if (GC)
                            {
                                PlayArea PA = GC.GetComponent<PlayArea>();
                                if (PA)
                                {
                                    PA.StartCoroutine("callGameOver");
                                    PA.StartCoroutine("addDisplay");
                                }
                            }
                        
                // Deactivating stops Update and further collision callbacks for this object.
                gameObject.SetActive(false);
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        //도시에 부딪혀서 하늘에서 내림
        if (other.gameObject.tag == "CITY" && IsFan && IsFlyCar)
        {
            if (IsTriger)
            {
                gameObject.GetComponent<Animation>()["Take 001"].speed = -1;
                gameObject.GetComponent<Animation>().Play("Take 001");
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Rigidbody>().isKinematic = false;
                IsFlyCar = false;
                IsFan = false;
                IsTriger=false;
                DestroyFan=false;
                StopCoroutine("StartSkyFly");
                StopCoroutine("FanFlag");
                // Unlike the other landings, this reads RCCCarControllerV2 from this object itself
                // rather than from the Player-tagged object.
                RCCCarControllerV2 CC = GetComponent<RCCCarControllerV2>();
                CC.isDrive = true;
                CC.isSteerControl = true;
                joystick.SetActive(false);
            }
        }
        // The shown checkpoint of a timed route: PlayArea hides it and shows the next.
        if (other.gameObject.name == "CheckPoint")
        {
            GameObject.Find("Main Camera").GetComponent<PlayArea>().EnableDisable();
        }
    }

    IEnumerator StartSkyFly()
    {
        // After 3 seconds, unless the main fan was hit, the body is held kinematic for 0.1 seconds
        // and IsTriger is set, then it becomes dynamic again without gravity.
        yield return new WaitForSeconds(3);
        if (!IsMainFan)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            IsTriger = true;
            yield return new WaitForSeconds(0.1f);
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = false;
        }
    }
    IEnumerator FanFlag()
    {
        yield return new WaitForSeconds(3);
        DestroyFan = true;
    }
}
