/*
 * Runs the player of a hold-and-release jumping game: holding the input charges a jump, and
 * releasing it lifts the player above height 0, carries it sideways for a time set by the charge,
 * then drops it onto the next platform. Update drives everything through shared flags and sets the
 * Rigidbody2D velocity directly each frame, spawning one random pipe per landing and panning the
 * camera afterwards. It also tracks distance, platforms and money, shows them in UI texts and
 * writes records, money and skin choice to PlayerPrefs every frame. UI buttons call Presed,
 * buttonunlock and ChangeSkin; MoneyManagement is static so other scripts can add money.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    public Transform groundchecker_L;
    public Transform groundchecker_R;
    public LayerMask grmask;
    /// <summary>
    /// Seconds of sideways flight per second of charge; a 2 s hold gives a distance of 2.4.
    /// </summary>
    float distmulti = 1.2f;



    bool pressed;
    /// <summary>
    /// Charge time in seconds, accumulated while the input is held between jumps, capped at 4 and
    /// reset to 0 on landing.
    /// </summary>
    float pressedT;
    /// <summary>
    /// Remaining seconds of sideways flight, counted down while the player is at or above y = 0.
    /// </summary>
    float distance;

    /// <summary>
    /// proces is true from release until landing, checkifproces latches once distance has been
    /// computed for the jump, and inair is set once the player rises above y = 0.
    /// </summary>
    bool proces;
    bool checkifproces;
    bool inair;

    float speedX;
    float speedY;

    bool isgrounded;
    bool isgrounded_L;
    bool isgrounded_R;

    bool moveCamera;
    float CameraSpeed = 20;
    public UnityEngine.UI.Text currentdistancetext;
    public UnityEngine.UI.Text currentdistancetext2;
    public UnityEngine.UI.Text bestdistancetext;
    public UnityEngine.UI.Text pipetraveltext;
    public UnityEngine.UI.Text pipetraveltext2;
    public UnityEngine.UI.Text bestpipetraveltext;
    public UnityEngine.UI.Text moneytext;
    public UnityEngine.UI.Text moneytext2;
    float startposition;
    float currentposition;
    float distanceover;
    float maxdistance;

    int pipetravel;
    int maxpipetravel;
    float addpipeat;
    /// <summary>
    /// Pipes spawned during the current ground contact; reset to 0 once airborne so each landing
    /// spawns exactly one.
    /// </summary>
    int instantiatenow;

    public GameObject[] pipe;
    /// <summary>
    /// Static so MoneyManagement can change it without an instance; Start reloads it and Update
    /// saves it.
    /// </summary>
    static int money;
    public Image HP;
    public Canvas died;
    public Canvas plaing;

    public Image star1;
    public Image star2;
    public Image star3;

    public int beststar;

    int currentskin;
    int actualskinunlock;

    public Button a1;
    public Button a2;
    public Button a3;
    public Button a4;
    public Button a5;
    public Button a6;
    public Button a7;
    public Button a8;
    public Button a9;

    public Sprite s1;
    public Sprite s2;
    public Sprite s3;
    public Sprite s4;
    public Sprite s5;
    public Sprite s6;
    public Sprite s7;
    public Sprite s8;
    public Sprite s9;

    public Sprite default1;

    /// <summary>
    /// Purchase counters for skins 1–9, loaded from and saved to _R1.._R9; any value of 1 or more
    /// marks the skin as bought.
    /// </summary>
    int r1,r2,r3,r4,r5,r6,r7,r8,r9;

    void Start()
    {
        GetComponent<SpriteRenderer>().enabled=true;
        GetComponent<BoxCollider2D>().enabled=true;
        // Gravity is off, so vertical motion comes only from speedY in Update.
        GetComponent<Rigidbody2D>().gravityScale=0;
        pipetravel=0;
        // PlayerPrefs returns 0 for missing keys, so a first run starts with no money, records or
        // bought skins.
        money = PlayerPrefs.GetInt("_Money");
        maxdistance = PlayerPrefs.GetFloat("_MaxDistance");
        maxpipetravel = PlayerPrefs.GetInt("_MaxPipe");

        actualskinunlock=PlayerPrefs.GetInt("_ActualSkin");

        // Distance is measured from this x, so each run starts at 0 m.
        startposition=transform.position.x;
        distanceover=0;
        r1=PlayerPrefs.GetInt("_R1");
        r2=PlayerPrefs.GetInt("_R2");
        r3=PlayerPrefs.GetInt("_R3");
        r4=PlayerPrefs.GetInt("_R4");
        r5=PlayerPrefs.GetInt("_R5");
        r6=PlayerPrefs.GetInt("_R6");
        r7=PlayerPrefs.GetInt("_R7");
        r8=PlayerPrefs.GetInt("_R8");
        r9=PlayerPrefs.GetInt("_R9");

        currentskin=PlayerPrefs.GetInt("_currentskin");
    }

    // Update is called once per frame
    void Update()
    {
        PlayerPrefs.SetInt("_ActualSkin",actualskinunlock);
        PlayerPrefs.SetInt("_currentskin",currentskin);

        // Removes the buy button of each owned skin; the null check skips buttons already
        // destroyed, since Unity reports destroyed objects as null.
        if (r1 >= 1  && a1 != null) {
            Destroy(a1.gameObject);
        }
        if (r2 >= 1  && a2 != null) {
            Destroy(a2.gameObject);
        }
        if (r3 >= 1  && a3 != null) {
            Destroy(a3.gameObject);
        }
        if (r4 >= 1  && a4 != null) {
            Destroy(a4.gameObject);
        }
        if (r5 >= 1  && a5 != null) {
            Destroy(a5.gameObject);
        }
        if (r6 >= 1  && a6 != null) {
            Destroy(a6.gameObject);
        }
        if (r7 >= 1  && a7 != null) {
            Destroy(a7.gameObject);
        }
        if (r8 >= 1  && a8 != null) {
            Destroy(a8.gameObject);
        }
        if (r9 >= 1  && a9 != null) {
            Destroy(a9.gameObject);
        }


        // Values outside 0–9 leave the sprite unchanged.
        switch (currentskin) {
            case 0: GetComponent<SpriteRenderer>().sprite = default1; break;
            case 1: GetComponent<SpriteRenderer>().sprite = s1; break;
            case 2: GetComponent<SpriteRenderer>().sprite = s2; break;
            case 3: GetComponent<SpriteRenderer>().sprite = s3; break;
            case 4: GetComponent<SpriteRenderer>().sprite = s4; break;
            case 5: GetComponent<SpriteRenderer>().sprite = s5; break;
            case 6: GetComponent<SpriteRenderer>().sprite = s6; break;
            case 7: GetComponent<SpriteRenderer>().sprite = s7; break;
            case 8: GetComponent<SpriteRenderer>().sprite = s8; break;
            case 9: GetComponent<SpriteRenderer>().sprite = s9; break;
        }

        // The HP bar slides with the charge: pressedT 0 puts it at x = −120, the cap of 4 at x =
        // 0.
        HP.rectTransform.localPosition=new Vector3(pressedT*30-120,0,0);
        if(pressedT>4){
            pressedT=4;
        }

        // Stars follow the best distance, not the current run, and once enabled they stay on.
        if (maxdistance >= 20) {
            star1.enabled=true;
        }
        if (maxdistance >= 50) {
            star2.enabled=true;
        }
        if (maxdistance >= 150) {
            star3.enabled=true;
        }

        PlayerPrefs.SetInt("_Money",money);
        PlayerPrefs.SetFloat("_MaxDistance",maxdistance);
        PlayerPrefs.SetInt("_MaxPipe",maxpipetravel);
        // These show the distance computed on the previous frame, because distanceover is
        // refreshed further down.
        currentdistancetext.text = "Distance : "+distanceover.ToString("F2")+"m";
        currentdistancetext2.text = "Distance : "+distanceover.ToString("F2")+"m";
        // isgrounded still holds the previous frame's value here. One pipe is spawned per ground
        // contact, 4 to 15 units ahead at y = −10, picked at random; the int Random.Range excludes
        // its upper bound, so the index stays inside the array.
        if (isgrounded==true && instantiatenow==0) {
            addpipeat = Random.Range (4f,15f);
            Vector2 wspawn = new Vector2(transform.position.x+addpipeat,-10);
            Instantiate(pipe[Random.Range(0,pipe.GetLength(0))],wspawn,Quaternion.identity);
            instantiatenow+=1;
        }
        if (isgrounded==false) {
            instantiatenow=0;
        }
        if (maxpipetravel<pipetravel) {
            maxpipetravel=pipetravel;
        }
        if (maxdistance<distanceover) {
            maxdistance=distanceover;
        }
        bestdistancetext.text = "Best distance : "+maxdistance.ToString("F2")+"m";
        bestdistancetext.text = "Best distance : "+maxdistance.ToString("F2")+"m";

        pipetraveltext.text = "Platform : "+pipetravel;
        pipetraveltext2.text = "Platform : "+pipetravel;


        bestpipetraveltext.text = "Best platform : "+maxpipetravel;

        moneytext.text = "Money : "+money+"$";
        moneytext2.text = "Money : "+money+"$";
        
        currentposition=transform.position.x;

        // Three world units count as one metre: moving 30 units right shows 10.00m.
        distanceover=(currentposition-startposition)/3;

        // Each linecast runs from the player to a checker transform and hits only layers in
        // grmask; contact on either side counts as grounded.
        isgrounded_L = Physics2D.Linecast (transform.position, groundchecker_L.transform.position, grmask);
        isgrounded_R = Physics2D.Linecast (transform.position, groundchecker_R.transform.position, grmask);

        if (isgrounded_L == true || isgrounded_R == true) {
            isgrounded=true;
        }
        else if(isgrounded_L == false && isgrounded_R == false){
            isgrounded=false;
        }
        // Falling below y = −7.5 ends the run.
        if(transform.position.y<-7.5f){
            Dead();
        }


        // Charge grows only between jumps.
        if(pressed==true){
            if(proces==false){
                pressedT+=Time.deltaTime;
            }
        }

        // Releasing with some charge starts a jump; the upward push of 400 is applied only while
        // the player is below y = 0.
        if(pressed==false){
            if(proces==false){
                if(pressedT!=0){
                    proces=true;
                    if(transform.position.y<0){
                        speedY=400;
                    }
                }
            }
        }

        // Crossing y = 0 stops the climb and marks the player airborne, so the jump peaks just
        // above 0.
        if(transform.position.y>0){
            speedY=0;
            inair=true;
        }

        // Computed once per jump: holds over 0.35 s give charge × 1.2 seconds of flight (2 s gives
        // 2.4), shorter holds a fixed 0.6 s.
        if(proces==true){
            if(checkifproces==false){
                if(pressedT>0.35f){
                    distance=pressedT*distmulti;
                }
                else{
                    distance=0.6f;
                }
                checkifproces=true;
            }
        }
        else if(proces==false){
            if(checkifproces==false){
                distance=0;
            }
        }

        // Sideways motion at 250 lasts while the countdown is positive; once it goes negative,
        // speedX drops to 0.
        if(proces==true){
            if(transform.position.y>=0){
                distance-=Time.deltaTime;
                if(distance>0){
                    speedX=250;
                }
                else if(distance<0){
                    speedX=0;
                }
            }
        }

        // With sideways motion over, the airborne player falls at 250.
        if(proces==true){
            if(speedX==0){
                if(inair==true){
                    speedY=-250;
                }
            }
        }

        // Landing counts one platform and resets all jump state so the next hold can charge. Every
        // condition must hold, so touching ground before a jump has started or before it has
        // peaked is not counted.
        if(isgrounded==true){
            if(inair==true){
                if(proces==true){
                    if(distance!=0){
                        if(speedY!=0){
                            if(pressedT!=0){
                                if(checkifproces==true){
                                    // The camera is set to follow only while it is behind the
                                    // player's x plus 9.
                                    if(Camera.main.transform.position.x<transform.position.x+9f && isgrounded==true){
                                        moveCamera=true;
                                    }
                                    else{
                                        moveCamera=false;
                                    }
                                    pipetravel+=1;
                                    speedY=0;
                                    distance=0;
                                    pressedT=0;
                                    inair=false;
                                    proces=false;
                                    checkifproces=false;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Pans right at 20 units per second while grounded, until the camera reaches the player's
        // x plus 9.
        if(moveCamera==true){
            if(isgrounded==true){
                if (Camera.main.transform.position.x<transform.position.x+9f && isgrounded==true) {
                    Camera.main.transform.Translate (Vector2.right*CameraSpeed*Time.deltaTime);
                }
            }
        }

        // Speeds are multiplied by frame time, so at 60 fps a speedX of 250 gives about 4.2 units
        // per second.
        GetComponent<Rigidbody2D> ().velocity = new Vector2 (speedX * Time.deltaTime, speedY * Time.deltaTime);
    }

    /// <summary>
    /// Touching a Pipe-tagged object while airborne, or any Dead-tagged object, ends the run.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other){
        if (other.gameObject.tag=="Pipe") {
            if (!isgrounded) {
                Dead ();
            }
        }
        if (other.gameObject.tag=="Dead") {
            Dead ();
        }
    }

    /// <summary>
    /// Swaps the playing canvas for the death canvas and hides and disables the player's sprite and
    /// collider.
    /// </summary>
    void Dead(){
        plaing.enabled=false;
        died.enabled=true;
        GetComponent<SpriteRenderer>().enabled=false;
        GetComponent<BoxCollider2D>().enabled=false;
        GetComponent<Rigidbody2D>().gravityScale=0;

    }

    /// <summary>
    /// Adds to the shared balance, which the next Update saves to _Money; a negative amount
    /// subtracts.
    /// </summary>
    public static void MoneyManagement(int addmoney){
        money = money + addmoney;
    }

    /// <summary>
    /// UI hook: true while the jump input is held, false on release; Update does the charging.
    /// </summary>
    public void Presed(bool wasPressed){
        pressed=wasPressed;
    }

    /// <summary>
    /// The price picks the skin: 250→1, 500→2, 800→3, 1250→4, 1750→5, 2500→6, 3000→7, 4000→8,
    /// 5000→9. If money covers it, that skin is selected, its counter raised and the price
    /// deducted; a price not in this list deducts without unlocking anything. Counters are saved
    /// either way, and the next Update removes the bought skin's button.
    /// </summary>
    public void buttonunlock(int moneyMinus){
        if (money >= moneyMinus) {
            if (moneyMinus == 250) {
                currentskin=1;
                r1+=1;
            }
            else if (moneyMinus == 500) {
                currentskin=2;
                r2+=1;
            }
            else if (moneyMinus == 800) {
                currentskin=3;
                r3+=1;
            }
            else if (moneyMinus == 1250) {
                currentskin=4;
                r4+=1;
            }
            else if (moneyMinus == 1750) {
                currentskin=5;
                r5+=1;
            }
            else if (moneyMinus == 2500) {
                currentskin=6;
                r6+=1;
            }
            else if (moneyMinus == 3000) {
                currentskin=7;
                r7+=1;
            }
            else if (moneyMinus == 4000) {
                currentskin=8;
                r8+=1;
            }
            else if (moneyMinus == 5000) {
                currentskin=9;
                r9+=1;
            }
            money = money - moneyMinus;
        }
        PlayerPrefs.SetInt("_R1",r1);
        PlayerPrefs.SetInt("_R2",r2);
        PlayerPrefs.SetInt("_R3",r3);
        PlayerPrefs.SetInt("_R4",r4);
        PlayerPrefs.SetInt("_R5",r5);
        PlayerPrefs.SetInt("_R6",r6);
        PlayerPrefs.SetInt("_R7",r7);
        PlayerPrefs.SetInt("_R8",r8);
        PlayerPrefs.SetInt("_R9",r9);
    }

    /// <summary>
    /// Selects a skin index; Update applies its sprite and saves it to _currentskin.
    /// </summary>
    public void ChangeSkin(int whatskin){
        currentskin = whatskin;
    }
}
