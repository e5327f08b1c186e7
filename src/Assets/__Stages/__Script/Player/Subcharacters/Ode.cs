/*
 * While enabled, hooks the player's shoot, dash and special events. Shoot fires spearGun, and
 * special spends a bomb, starts specialTimeLine and grants chargeTime of invincibility. Dash runs
 * DashCo, which grants invincibility and shows attackObject until the invincible time runs out or
 * Jump is released, then waits dashInvicibleCd before another dash is allowed and cdCompleteHint
 * reappears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ode : MonoBehaviour {
	
	[Header("Normal Attack")]
	public GunSystem spearGun;
	
	[Header("Special")]
	public TimeLine specialTimeLine;
	public float chargeTime = 3f;

    public float dashInvicibleTime = 1f;
    public float dashInvicibleCd = 5f;
    [Header("Characteristics")]
    public GameObject attackObject;
    public GameObject cdCompleteHint;
    bool isDashing;
    /// <summary>
    /// Counts down in Update and stops changing once it reaches zero or below.
    /// </summary>
    float invicibleClock;

    Player p { get { return GetComponent<Player>(); } }

    private void OnEnable()
    {
        Player.OnPlayerShoot.AddListener(ShootSpear);
        Player.OnPlayerDash.AddListener(SetInvicible);
        Player.OnPlayerSpecial.AddListener(OnSpecial);
    }

    private void OnDisable()
    {
        Player.OnPlayerShoot.RemoveListener(ShootSpear);
        Player.OnPlayerDash.RemoveListener(SetInvicible);
        Player.OnPlayerSpecial.RemoveListener(OnSpecial);
    }

    private void Update()
    {
        invicibleClock -= invicibleClock > 0f ? Time.deltaTime : 0f;
    }

    void ShootSpear()
    {
        spearGun.Shoot();
    }

    void OnSpecial()
    {
        if (p.bomb <= 0)
            return;
        p.bomb--;
        if(BattleController.current)
            BattleController.current.RegisterBombCount();
        specialTimeLine.Begin();
        p.SetInvicible(chargeTime);
    }

    void SetInvicible()
    {
        // isDashing stays true through both the active phase and the cooldown, so dashes during
        // that time are ignored.
        if (isDashing)
            return;
        StartCoroutine(DashCo());
    }

    IEnumerator DashCo()
    {
        isDashing = true;
        p.SetInvicible(dashInvicibleTime);
        invicibleClock = dashInvicibleTime;
        attackObject.SetActive(true);
        cdCompleteHint.SetActive(false);
        // Releasing Jump ends the attack early; the player's invincibility was already set for the
        // full dashInvicibleTime.
        yield return new WaitUntil(() => invicibleClock <= 0f || !Input.GetButton("Jump"));
        attackObject.SetActive(false);

        // The cooldown starts only after the attack ends, so the time between dashes is the active
        // time plus dashInvicibleCd.
        yield return new WaitForSeconds(dashInvicibleCd);
        isDashing = false;
        cdCompleteHint.SetActive(true);
    }
}
