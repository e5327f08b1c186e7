/*
 * Runs a timed survival mode: each frame it counts toward time, shows the remaining time, and
 * spawns emitters at random points inside the map border, at most one per emittorGap and no more
 * than maxEmittorCount alive. Each emitter gets a random bullet prefab and randomized firing
 * settings, then either flies in a straight line or circles the player. When time runs out it
 * stores a new best score in PlayerPrefs, makes the player invincible, shows the end effect,
 * schedules the start scene after endTime and deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RandomModeManager : MonoBehaviour {
    public GameObject monsterEmittor;
    [HideInInspector]
    public int counter;
    public float emittorGap =1;
    float gapClock;
    public int maxEmittorCount = 10;
    List<GameObject> emittors = new List<GameObject>();

    public List<GameObject> monsterList;

    public float emittorShootingCd = 0.25f;
    public int emittorOnceShotCountMax = 3;

    public float emittorSpeedMin = 2.5f;
    public float emittorSpeedMax = 15;
    public float monsterSpeedMax = 7;

    public float positionOffsetX;
    public float positionOffsetY;

    public float emittorDirectionOffset;

    public float stopEmittorDieTime = 5;

    int movingMode;

    public float orbitRadiusMin = 4;
    public float orbitRadiusMax = 7;
    public float time = 180;
    public Text timeText;
    public Text bestScoreText;
    public AudioClip bgm;
    float clock;
    public float endTime = 5;
    public GameObject endEffect;
    public static RandomModeManager current;
    // Use this for initialization
    void Start()
    {
        if (!PlayerPrefs.HasKey("Random Mode Best"))
        {
            PlayerPrefs.SetInt("Random Mode Best", 0);
            Debug.Log("Initialize the random best score.");
        }
        bestScoreText.text = "Best : " + PlayerPrefs.GetInt("Random Mode Best");
        clock = 0;
        current = this;
        if (GameManager.current && bgm)
        {
            GameManager.current.PlayBgm(bgm);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Debug
        if (Input.GetKeyDown(KeyCode.R))
        {
            // R clears the stored best score, level and total score together.
            PlayerPrefs.SetInt("Random Mode Best", 0);
            PlayerPrefs.SetInt("Level", 0);
            PlayerPrefs.SetInt("TotalScore", 0);

            Debug.Log("Reset random best score.");
        }

        // Without a player the frame is skipped after asking GameManager for one, so the clock
        // does not advance meanwhile.
        if (!Player.current)
        {            
            GameManager.current.CreatePlayer();
            return;
        }
        

        clock += Time.deltaTime;
        timeText.text = "Time Left : " + Stg.MinuteSecondTime.SecondToMinuteSecond(time - clock);

        if (clock >= time)
        {
            Player.current.GetComponent<Player>().SetInvicible(endTime, true);
            if (BattleController.current.GetScore() > PlayerPrefs.GetInt("Random Mode Best"))
            {
                PlayerPrefs.SetInt("Random Mode Best", BattleController.current.GetScore());
            }
            if (endEffect)
            {
                endEffect.SetActive(true);   
            }
            // IsInvoking with no argument sees any pending invoke on this component, so the scene
            // load is scheduled once.
            if (!IsInvoking())
                Invoke("LoadSceneAux", endTime);
            gameObject.SetActive(false);
        }

        // Spawn bounds follow the border each frame, inset by 0.5, and the range is symmetric
        // about zero; e.g. a right edge of 8 gives x from -7.5 to 7.5.
        positionOffsetY = BorderManager.current.mapBorder.up - 0.5f;
        positionOffsetX = BorderManager.current.mapBorder.right - 0.5f;

        gapClock += Time.deltaTime;
        // Destroyed emitters compare as false, so RemoveAll drops them and the number removed is
        // taken off counter, freeing room under maxEmittorCount.
        counter -= emittors.RemoveAll(e => !e);
        if (gapClock >= emittorGap && counter < maxEmittorCount)
        {
            Emit();
        }
        
    }

    void Emit()
    {
        counter++;
        gapClock = 0;


        float x = Random.Range(-positionOffsetX, positionOffsetX);
        float y = Random.Range(-positionOffsetY, positionOffsetY);
        Vector2 offset = new Vector2(x, y);
        GameObject eO = Instantiate(monsterEmittor, offset, Quaternion.identity);
        emittors.Add(eO);
        GunSystem gs = eO.GetComponent<GunSystem>();
        Rigidbody2D rb = eO.GetComponent<Rigidbody2D>();

        int choice = Random.Range(0, monsterList.Count);
        gs.bullet = monsterList[choice];
        gs.cd = emittorShootingCd;
        gs.shootingArc = Random.Range(0f, 80f);
        // The int overload excludes its upper bound, so emittorOnceShotCountMax 3 yields 1 to 3
        // shots.
        gs.onceShotCount = Random.Range(1, emittorOnceShotCountMax + 1);
        gs.speed = Random.Range(1, monsterSpeedMax);
        gs.autoShoot = true;

        // Integer Random.Range(2, 4) yields 2 or 3, that is linear or orbit movement.
        movingMode = Random.Range(2, 4);

        if (movingMode == 1)
        {
            //Static Emittor
        }

        if (movingMode == 2)
        {
            //Linear Emittor
            Vector2 direction = Vector2.zero;
            // The angle range depends on the quadrant of the spawn point; on an axis, where x or y
            // is 0, several branches match and the last matching one sets direction. The vector is
            // scaled by a random factor from emittorSpeedMin to emittorSpeedMax.
            if (x <= 0 && y <= 0)
            {
                direction = Stg.General.DegreeToVector(Random.Range(0f, 90f)) *
                    Random.Range(emittorSpeedMin, emittorSpeedMax);
            }
            if (x <= 0 && y >= 0)
            {
                direction = Stg.General.DegreeToVector(Random.Range(270f, 360f)) *
                    Random.Range(emittorSpeedMin, emittorSpeedMax);
            }
            if (x >= 0 && y >= 0)
            {
                direction = Stg.General.DegreeToVector(Random.Range(180f, 270f)) *
                    Random.Range(emittorSpeedMin, emittorSpeedMax);
            }
            if (x >= 0 && y <= 0)
            {
                direction = Stg.General.DegreeToVector(Random.Range(90f, 180f)) *
                    Random.Range(emittorSpeedMin, emittorSpeedMax);
            }
            rb.velocity = direction;
        }

        if (movingMode == 3)
        {
            //Orbit Emittor
            eO.AddComponent<Orbit>();
            Orbit orbit = eO.GetComponent<Orbit>();

            orbit.target = Player.current.gameObject;
            orbit.SetRadius(Random.Range(orbitRadiusMin, orbitRadiusMax));
            orbit.anglePerSec = 120;

            // With out-of-map removal turned off, the timed Destroy after stopEmittorDieTime
            // bounds an orbiting emitter's lifetime.
            eO.GetComponent<AutoDestroy>().destroyWhenOutOfMap = false;
            Destroy(eO, stopEmittorDieTime);
        }



    }
    void LoadSceneAux()
    {
        SceneManager.LoadScene(GameManager.StartScene);
    }
}
