/*
 * Adds a character's attacks to the Player. While enabled, pinGun fires on each shoot event and
 * OnSpecial handles the special event. A special spends one bomb, grants invincibility, spawns an
 * optional effect and enables ghostGun auto-fire for invicibleTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Player))]
public class Lamentina : MonoBehaviour {
	
	[Header("Normal Attack")]
	public GunSystem pinGun;
	
	[Header("Special")]
	public GunSystem ghostGun;
	public GameObject effect;
	public float invicibleTime = 10f;
    Player p;

    private void OnEnable()
    {
        p = GetComponent<Player>();
        Player.OnPlayerShoot.AddListener(pinGun.ShootWithoutReturn);
        Player.OnPlayerSpecial.AddListener(OnSpecial);
    }

    void OnSpecial()
    {
        if (p.bomb <= 0)
            return;
        p.bomb--;
        if(BattleController.current)
            BattleController.current.RegisterBombCount();
        p.SetInvicible(invicibleTime);
        if(effect != null)
        {
            GameObject go = Instantiate(effect, p.transform);
            go.transform.position = transform.position;
        }
        // Stopping first restarts the timer when a special is used during another, so auto-fire
        // lasts a full invicibleTime from the latest use.
        StopCoroutine("SpecialCo");
        StartCoroutine("SpecialCo");
    }

    IEnumerator SpecialCo()
    {
        ghostGun.autoShoot = true;
        yield return new WaitForSeconds(invicibleTime);
        ghostGun.autoShoot = false;
    }

    private void OnDisable()
    {
        // Mirrors OnEnable, since these static events would otherwise keep calling into this
        // disabled component.
        Player.OnPlayerShoot.RemoveListener(pinGun.ShootWithoutReturn);
        Player.OnPlayerSpecial.RemoveListener(OnSpecial);
    }
}
