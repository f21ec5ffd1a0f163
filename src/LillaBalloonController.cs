/*
 * Drives one rising balloon once friendly, hasContent and timing are set and Setup is called,
 * giving it an upward speed, colours, a gravity scale and an optional cargo sprite. When the
 * balloon-game player's body collides with it, it builds a GameHitDesc, reports it to the scene
 * and explodes. The explosion pushes nearby bodies away, frees the cargo as its own physics
 * object, and leaves the bang sprite behind before destroying the balloon.
 */
using System.Collections.Generic;
using UnityEngine;

public class LillaBalloonController : MonoBehaviour {

    public bool friendly;
    public bool hasContent;
    public float timing;

    public GameObject bang, content;
    
    private LillaBalloonsSceneController scene;
    private Rigidbody2D body;

    void Awake() {
        scene = Util.FindScene<LillaBalloonsSceneController>();
        body = GetComponent<Rigidbody2D>();
    }

    public void Setup() {
        // timing 0 gives an upward speed of 10 and timing 1 gives 5; for timing 0.4 the speed is
        // 0.6*5+5 = 8.
        float vel = (1 - timing) * 5 + 5;
        body.velocity = new Vector2(0, vel);
        // Friendly balloons get a random, strongly saturated and fairly bright hue, and hostile
        // ones are black; the bang sprite is the same colour mixed halfway to white.
        Color color = friendly ? Random.ColorHSV(0f, 1f, 0.8f, 1f, 0.6f, 1f) : Color.black;
        GetComponent<SpriteRenderer>().color = color;
        bang.GetComponent<SpriteRenderer>().color = Color.Lerp(color, Color.white, 0.5f);
        bang.transform.localEulerAngles = new Vector3(0f, 0f, Random.value * 360f);
        // The argument is timing minus 1.2, so timing 0.5 passes -0.7; the result becomes this
        // body's gravity scale.
        float grav = Util.RandomFromXTo2X(-1.2f + timing);
        GetComponent<Rigidbody2D>().gravityScale = grav;
        transform.localScale = Vector3.one * 0.75f;
        // Hostile balloons always carry cargo, but friendly ones only do when hasContent is set.
        // Release tests the same condition.
        if(hasContent || !friendly) SetupContent();
    }

    void SetupContent() {
        AssetsIndexController assets = Util.FindAssetsIndex();
        Sprite sprite;
        if(friendly) {
            // Random.Range with ints excludes its upper bound, so friendly cargo uses sprites 1 to
            // 3. Sprite 0 goes to hostile cargo, which is also shifted and shrunk.
            sprite = assets.sprites[Random.Range(1, 4)];
        } else {
            content.transform.localPosition = new Vector2(0.1f, 0.5f);
            content.transform.localScale = Vector3.one * 0.8f;
            sprite = assets.sprites[0];
        }
        content.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    void OnCollisionEnter2D(Collision2D coll) {
        LillaBalloonsPlayerController player = coll.gameObject.GetComponent<LillaBalloonsPlayerController>();
        // Only collisions with a LillaBalloonsPlayerController count; any other contact does
        // nothing here.
        if(player != null) {
            GameHitDesc hitDesc = new GameHitDesc();
            hitDesc.goodHit = friendly;
            if(friendly) {
                hitDesc.energyChange = 0.02f;
                hitDesc.points = 5;
                // Cargo raises the plain friendly reward of 0.02 energy and 5 points to a boon of
                // 0.1 energy and 100 points, and it also cures the player.
                if(hasContent) {
                    hitDesc.energyChange = 0.1f;
                    hitDesc.boon = true;
                    hitDesc.points = 100;
                    player.CureAilment();
                }  
            } else {
                // goodHit stays false for a hostile balloon, which costs 0.5 energy and gives the
                // player an ailment.
                hitDesc.energyChange = -0.5f;
                player.GetAilment();
            }
            scene.OnHit(hitDesc);
            Explode();
        }
    }

    public void Explode() {
        Vector3 pos = transform.position;

        // A HashSet keeps a body with several colliders from being pushed twice. The balloon
        // itself, player-tagged colliders and colliders without a rigidbody are skipped.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(pos, 10f);

        HashSet<Rigidbody2D> bodies = new HashSet<Rigidbody2D>();

        foreach(Collider2D c in colliders) {
            if(c.gameObject == gameObject) continue;
            if(c.CompareTag(Tags.Player.ToString()) || c.attachedRigidbody == null) continue;
            bodies.Add(c.attachedRigidbody);
        }

        foreach(Rigidbody2D body in bodies) {
            // Force grows with the angle away from straight down. A body straight above gets
            // 180*20/360 = 10, one level with the balloon gets 5, and one straight below gets 0.
            float force = Vector2.Angle(Vector2.down, body.transform.position - pos) * 20 / 360;
            Util.AddExplosionForce(body, force, pos, 10);
        }

        // Release must run before Burst, because Burst destroys this object and the cargo survives
        // only once it is unparented.
        Release();
        Burst();
    }

    public void Release() {
        if(hasContent || !friendly) {
            content.transform.parent = null;
            content.AddComponent<CapsuleCollider2D>();
            content.AddComponent<Rigidbody2D>();
        }
    }

    public void Burst() {
        bang.transform.parent = null;
        bang.SetActive(true);
        Destroy(gameObject);
    }
}
