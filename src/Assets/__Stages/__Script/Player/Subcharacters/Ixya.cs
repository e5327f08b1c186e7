/*
 * While enabled, listens to the player's shoot and special events. Shoot fires every gun, and
 * special spends one bomb to spawn the bomb prefab and make the player invincible for
 * bombInvicibleTime.
 */
using UnityEngine;

public class Ixya : MonoBehaviour {
	
	public GunSystem[] guns;
	public GameObject bomb;
    public float bombInvicibleTime = 2.5f;

    Player p { get { return GetComponent<Player>(); } }

    private void OnEnable()
    {
        Player.OnPlayerShoot.AddListener(Attack);
        Player.OnPlayerSpecial.AddListener(Bomb);
    }

    private void OnDisable()
    {
        Player.OnPlayerShoot.RemoveListener(Attack);
        Player.OnPlayerSpecial.RemoveListener(Bomb);
    }

    void Attack()
    {
        foreach(GunSystem j in guns)
            j.Shoot();
    }

    void Bomb()
    {
        // With no bombs left the special does nothing, so the count never drops below zero here.
        if (p.bomb <= 0)
            return;
        p.bomb--;
        if(BattleController.current)
            BattleController.current.RegisterBombCount();
        Instantiate(bomb, transform.position, Quaternion.identity);
        p.SetInvicible(bombInvicibleTime);
    }
}
