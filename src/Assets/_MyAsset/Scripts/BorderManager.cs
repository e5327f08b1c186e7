/*
 * Holds one rectangular bound for the map and one for the camera, reached through the static
 * current set by the last enabled manager. Each Border is symmetric about the origin: down mirrors
 * up and right mirrors left, so a negative left is needed for a non-empty rectangle.
 */
using System;
using UnityEngine;
using System.Security;


public class BorderManager : MonoBehaviour
{
   [Serializable]
    public class Border
    {
        public float up;
        public float left;

        public float down
        {
            get
            {
                return -up;
            }
        }
        public float right
        {
            get
            {
                return   -left;
            }
        }

        public void ClampInBorder(GameObject target)
        {
            Vector3 tPos = target.transform.position;
            float tPosX = tPos.x;
            float tPosY = tPos.y;
            // Builds the nearest point inside the bounds; with left -8 the right edge is 8, so x =
            // 10 clamps to 8.
            if (tPos.x > right)
            {
                tPosX = right;
            }
            if (tPos.x < left)
            {
                tPosX = left;
            }
            if (tPos.y > up)
            {
                tPosY = up;
            }
            if (tPos.y < down)
            {
                tPosY = down;
            }

            // Moves only part of the way each frame (t = 5 × deltaTime, about 0.08 at 60 fps), so
            // objects are pulled back gradually rather than snapped.
            target.transform.position = Vector3.Lerp(target.transform.position,new Vector3(tPosX,tPosY,tPos.z),Time.deltaTime*5);

        }

        public bool IsInBorder(GameObject target)
        {
            Vector3 pos = target.transform.position;
            return (pos.x < this.right && pos.x > this.left && pos.y > this.down && pos.y < this.up);
        }
        public bool IsInBorderY(GameObject target)
        {
            Vector3 pos = target.transform.position;
            return (pos.y > this.down && pos.y < this.up);
        }
        public bool IsInBorderX(GameObject target)
        {
            Vector3 pos = target.transform.position;
            return (pos.x < this.right && pos.x > this.left);
        }
    }

    public Border mapBorder;
    public Border camBorder;


    public static BorderManager current;
    void OnEnable()
    {
        current = this;
    }
}
