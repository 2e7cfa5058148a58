/*
 * Shows a charge meter beside a thrower and launches a snowball whose force depends on how long
 * the meter has existed. Start records the creation time and scales sizes once. OnGUI grows a
 * stack of green boxes with the elapsed time. Throw reads the same elapsed time to set the
 * snowball's force, then destroys the meter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class redboy_power_draw : MonoBehaviour
{
    public Transform snowball_object;
    public GUIStyle style;

    private float time_start;
    private float time_for_step;
    readonly GUIContent gui_content = new GUIContent();

    public int rect_count = 8;
    public Vector2 rect_size = new Vector2(8, 2);
    public Vector2 last_rect_size = new Vector2(9, 2);
    public float pixel_between_rect = 1;
    public float charge_time = 0.5f;
    public Vector3 start_ofset = new Vector3(20, -5);
    public float start_green_component = 0.55f;
    public float end_green_component = 0.7f;
    private float green_comp_step;
    public float alpha = 0.7f;

    Transform transform;
	// Use this for initialization
	void Start ()
	{
	    transform = gameObject.transform;
        time_start = Time.realtimeSinceStartup;
	    // With the defaults this is 0.5 / 7 ≈ 0.071 s per extra box, so all 8 boxes show once
	    // charge_time has passed.
	    time_for_step = charge_time/(rect_count - 1);
	    green_comp_step = (end_green_component - start_green_component)/(rect_count - 1);

	    // Scaling happens once here, so these public fields hold scaled values after Start.
	    start_ofset *= global_settings.scale;
	    rect_size *= global_settings.scale;
	    last_rect_size *= global_settings.scale;
	    pixel_between_rect *= global_settings.scale;
	}
	
    public void Throw(Vector3 pos)
    {
        Transform snowball_transform = Instantiate(snowball_object);
        snowball_transform.position = pos;
        snowball snowball_script = snowball_transform.GetComponent<snowball>();
        float proc_charge = (Time.realtimeSinceStartup- time_start)/charge_time;
        proc_charge = Mathf.Min(proc_charge, 1);
        // Example: holding 0.1 s gives 0.2, which is lowered to 0.1; 0.3 s gives 0.6; anything
        // past 0.5 s clamps to 1, the only value snowball treats as a power throw.
        if(proc_charge < 0.25f) proc_charge = 0.1f;
        snowball_script.force = proc_charge;
        snowball_script.dir = -1;
        snowball_script.team = "redboy";
        Destroy(gameObject);
    }
    void OnGUI()
    {
        int steps = (int)((Time.realtimeSinceStartup - time_start) / time_for_step) + 1;
        steps = Mathf.Min(steps, rect_count);

        Vector3 screen_pos = Camera.main.WorldToScreenPoint(transform.position);
        screen_pos += start_ofset;

        for (int i = 0; i < steps; i++)
        {
            GUI.backgroundColor = new Color(0, start_green_component + i * green_comp_step, 0, alpha);
            // GUI rects count y from the top while WorldToScreenPoint counts from the bottom, so
            // the height is flipped by Screen.height below; each box sits rect_size.y plus the gap
            // above the previous one.
            float height = screen_pos.y + (rect_size.y + pixel_between_rect) * i;
            Rect rect;
            if (i != rect_count - 1)
            {
                rect = new Rect(new Vector2(screen_pos.x, Screen.height - height), 
                                                rect_size);
            }
            else
            {
                rect = new Rect(new Vector2(screen_pos.x, Screen.height - height), 
                                                last_rect_size);
            }
            GUI.Box(rect, gui_content, style);
        }
    }
}
