/*
 * Exposes player movement lock and invincibility as public methods acting on Player.current.
 */
using UnityEngine;

public class PlayerOuterController : MonoBehaviour {

    public void SetPlayerMovable(bool canMove)
    {
        Player.current.cannotMove = !canMove;
    }

    public void SetPlayerInvicible(float time)
    {
        Player.current.SetInvicible(time);
    }

}
