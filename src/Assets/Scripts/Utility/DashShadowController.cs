using UnityEngine;

public class DashShadowController : MonoBehaviour
{
    public SpriteRenderer parentSprite;
    public GameObject spawn;
    public Color color;


    float clock;
    // Time between spawning
    [Range(0.01f, 1f)]
    public float gap = 0.05f;
    // Amount of time to wait before destroying the after image
    public float lastTime = 1;

    void OnEnable()
    {
        clock = 0f;
    }

    void Update()
    {
        clock += Time.deltaTime;
        // Resetting to zero instead of subtracting gap spawns at most one after-image per frame
        // and drops the leftover time. With a 0.05 s gap at 30 fps, one spawns every second frame.
        while (clock >= gap)
        {
            clock = 0;
            var p = parentSprite.transform.position;
            GameObject GO = Instantiate(spawn,
                new Vector3(p.x, p.y, p.z + 0.01f), transform.rotation);
            SpriteRenderer spriteRender = GO.GetComponent<SpriteRenderer>();
            SpriteRenderer rend = GetComponent<SpriteRenderer>();
            GO.GetComponent<SpriteRenderer>().sprite = parentSprite.sprite;
            GO.GetComponent<SpriteRenderer>().color = color;
            // Flip comes from this object's own renderer, while the sprite comes from
            // parentSprite.
            spriteRender.flipX = rend.flipX;
            spriteRender.flipY = rend.flipY;

            //re-enable effect
            GO.SetActive(false);
            GO.SetActive(true);

            // The clone has no parent, so the parent's world scale becomes its local scale.
            GO.transform.localScale = (parentSprite.transform.lossyScale);
            // Changes the amount of time until the after image is destroyed
            Destroy(GO, lastTime);
        };
    }
}
