/*
 * Moves the player by the axes at speed units a second, clamped to the map border, and turns the
 * fire, special and jump buttons into static events for other scripts. The most recently enabled
 * Player is kept in current. DealDamage ignores hits during invincibility and in enjoy or
 * invincible-battle mode. At zero hp it either spends a chance to revive with full hp, the
 * starting bombs and timed invincibility, or destroys the player.
 */
using UnityEngine;
using UnityEngine.Events;

public class Player : MonoBehaviour
{
    public static Player current;

    public static UnityEvent OnPlayerShoot = new UnityEvent();
    public static UnityEvent OnPlayerSpecial = new UnityEvent();
    public static UnityEvent OnPlayerDash = new UnityEvent();
    public static UnityEvent OnPlayerHurt = new UnityEvent();
    public static UnityEvent OnPlayerDie = new UnityEvent();
    public static UnityEvent OnPlayerRevive = new UnityEvent();
    public static UnityEvent OnPlayerNoChance = new UnityEvent();

    [Header("Life And Chance")]
    public float hp;
    public float hpMax = 1000;
    public int chance = 2;
    public int bomb = 3;
    public float reviveInvicibleTime = 3f;
    public GameObject invicibleEffect;

    [Header("Movement")]
    public float speed = 6f;
    public bool cannotMove;

    int startBomb;
    float invicibleClock;

    void Awake()
    {
        hp = hpMax;
        // Keeps the starting bomb count so a revive can restore it.
        startBomb = bomb;
    }

    void OnEnable()
    {
        current = this;
    }

    void Update()
    {
        if (invicibleClock > 0)
        {
            invicibleClock -= Time.deltaTime;
            if (invicibleClock <= 0 && invicibleEffect)
            {
                invicibleEffect.SetActive(false);
            }
        }

        if (!cannotMove)
        {
            transform.position += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * speed * Time.deltaTime;
            BorderManager.current.mapBorder.ClampInBorder(gameObject);
        }

        // Fire1 is checked as held, so OnPlayerShoot fires every frame while it is down; Fire2 and
        // Jump fire once per press.
        if (Input.GetButton("Fire1"))
        {
            OnPlayerShoot.Invoke();
        }
        if (Input.GetButtonDown("Fire2"))
        {
            OnPlayerSpecial.Invoke();
        }
        if (Input.GetButtonDown("Jump"))
        {
            OnPlayerDash.Invoke();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.SendMessage("OnHitPlayer", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DealDamage(float damage)
    {
        if (invicibleClock > 0 || GlobalSettings.enjoyMode || (BattleController.current && BattleController.current.invicibleMode))
        {
            return;
        }
        // oneShotKill drops hp to 0 on any hit. Otherwise hp 1000 hit for 300 leaves 700, and a
        // hit at or above the remaining hp gives exactly 0, never a negative value.
        hp = GlobalSettings.oneShotKill || damage >= hp ? 0 : hp - damage;
        OnPlayerHurt.Invoke();
        if (hp > 0)
        {
            return;
        }

        OnPlayerDie.Invoke();
        if (chance > 0)
        {
            chance--;
            hp = hpMax;
            bomb = startBomb;
            SetInvicible(reviveInvicibleTime, true);
            OnPlayerRevive.Invoke();
        }
        else
        {
            OnPlayerNoChance.Invoke();
            Destroy(gameObject);
        }
    }

    public void SetInvicible(float time)
    {
        SetInvicible(time, false);
    }

    public void SetInvicible(float time, bool showEffect)
    {
        // Only lengthens the clock: a 1 s call during 3 s of revive invincibility leaves 3 s.
        if (time > invicibleClock)
        {
            invicibleClock = time;
        }
        if (showEffect && invicibleEffect)
        {
            invicibleEffect.SetActive(true);
        }
    }

    public void AddChance()
    {
        chance++;
    }
}
