/*
 * Moves a thrown snowball in a straight line while closing the gap to its child shadow, then plays
 * a landing animation and sound once the ball reaches it.
 */
using UnityEngine;

public class snowball : MonoBehaviour
{
    public float force;
    public float dir;
    public string team;
    Vector3 speed;
    float falling_speed;
    Transform shadow;
    bool fall;


	// Use this for initialization
	void Start () 
    {
        if (force == 1) sound_controller.instance.play_snowball_throw_power();
        else sound_controller.instance.play_snowball_throw_low();

        foreach (var item in GetComponentsInChildren<Transform>())
        {
            if (item.gameObject.name == "shadow")
            {
                shadow = item;
            }
        }
        // Weaker throws fall faster: force 1 gives 0.3 units per second, force 0.1 gives 3.
        falling_speed = 0.3f/force;
	    float strength = 15;
	    float angle = Mathf.Deg2Rad*28;
        // 15 units per second at 28°, so with dir -1 this is about (-13.2, +7.0), up and to the
        // left.
        speed = new Vector3(strength * Mathf.Cos(angle) * dir, -strength * Mathf.Sin(angle) * dir, 0);
	}
    public void destroy()
    {
        Destroy(gameObject);
    }
	// Update is called once per frame
	void Update () 
    {
        transform.position += speed * Time.deltaTime;
        float t = falling_speed*Time.deltaTime;
	    transform.position -= new Vector3(0, t, 0);
        // The ball drops by t while the shadow's local offset rises by t, so the shadow stays on
        // the undropped path; fall keeps the landing below from firing twice.
        shadow.localPosition += new Vector3(0, t, 0);
        if(shadow.localPosition.magnitude < 0.3f && !fall)
        {
            GetComponent<Animator>().SetTrigger("fall");
            sound_controller.instance.play_snowball_down();
            transform.position += shadow.localPosition;
            speed = Vector3.zero;
            falling_speed = 0;
            fall = true;
        }
	    if (transform.position.x < -9.6875f) Destroy(gameObject);
        if (transform.position.x > 9.6875f) Destroy(gameObject);
        if (transform.position.y < -5.3125f) Destroy(gameObject);
        if (transform.position.y > 5.3125f) Destroy(gameObject);
	}
}
