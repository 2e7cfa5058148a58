/*
 * Drives one green character on its own: it runs to an assigned target, then loops through
 * waiting, swinging, throwing a snowball and walking to a random point, each step timed by a
 * realtime deadline in Update. A red snowball hit pauses the loop until deconfuse, and the third
 * hit sets the die flag. The character joins level_controller's shared greenboy list on creation
 * and leaves it in die, which lets the level controller detect that no green characters remain.
 */
using UnityEngine;

public class greenboy : MonoBehaviour {

    public float coming_speed;                      // Скорость при вбегании на игровое поле.
    public float base_speed = 2;                    // Скорость при перемещении зайчика по игровому полю.
    public Vector3 target_position;                 // Позиция x:y зайчика при достижении которой он встанет.
    public Object corpse_object;                    // Префаб трупа зейчика.
    public Transform snowball_object;               // Префаб снежка.

    private Animator animator;
    private bool coming;
    private bool can_die = true;
    private bool confuse;
    private int hitpoints = 3;
    private float speed;
    /// <summary>
    /// The state Update switches on: walk, balling, swing, or a dance step after win.
    /// </summary>
    private string action = "walk";
    private float action_time_end;
    /// <summary>
    /// This is what is_walking returns; it turns false on arrival, on a hit or on win, and stays
    /// false until walking resumes.
    /// </summary>
    private bool really_walking = true;

    void Awake() {
        level_controller.greenboy.Add(transform);
        animator = GetComponent<Animator>();
    }

    void Start() {
        // Start runs after level_controller has set coming_speed on the new instance, so that
        // level's run-in speed applies until the run-in ends.
        speed = coming_speed;
    }

    public bool is_walking() {
        return really_walking;
    }

    public void die() {
        Instantiate(corpse_object, transform.position, transform.rotation);
        level_controller.greenboy.Remove(transform);
        Destroy(gameObject);
    }

    public void can_die_on() {
        can_die = true;
    }

    public void can_die_off() {
        can_die = false;
    }

    public void set_action_walk() {
        really_walking = true;
        action = "walk";
        action_time_end = 0;
        animator.ResetTrigger("walk_end");
        animator.SetTrigger("walk");
    }

    /// <summary>
    /// Any action other than walk resumes as balling with a fresh 0.41 to 2.5 s wait, so an
    /// interrupted swing or dance starts over from waiting.
    /// </summary>
    public void deconfuse() {
        confuse = false;
        animator.SetBool("catch_first", false);
        animator.SetBool("catch_second", false);

        if (action == "walk") {
            animator.SetTrigger("walk");
            really_walking = true;
        } else {
            action = "balling";
            animator.SetTrigger("walk_end");
            action_time_end = Time.realtimeSinceStartup + Random.Range(0.41f, 2.5f);
        }
    }

    public void win() {
        really_walking = false;
        action = "dance_up";
        action_time_end = Time.realtimeSinceStartup + 0.3f;
        animator.SetTrigger("dance_up");
    }

    /// <summary>
    /// Only redboy snowballs hurt, and only while can_die is set; each hit adds a point to the
    /// shared score.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "snowball" && can_die && other.gameObject.GetComponent<snowball>().team == "redboy") {
            really_walking = false;
            animator.SetBool("catch_first", false);
            animator.SetBool("catch_second", false);
            Destroy(other.gameObject);
            hitpoints--;
            level_controller.score++;
            confuse = true;

            // Starting from 3 hitpoints, the first hit shows the first catch pose and the second
            // hit the second pose; the third hit sets die and plays no catch sound.
            switch (hitpoints) {
                case 2:
                    animator.SetTrigger("catch");
                    animator.SetBool("catch_first", true);
                    sound_controller.instance.play_catch();
                    break;

                case 1:
                    animator.SetTrigger("catch");
                    animator.SetBool("catch_second", true);
                    sound_controller.instance.play_catch();
                    break;

                case 0:
                    animator.SetTrigger("catch");
                    animator.SetBool("die", true);
                    break;
            }
        }
    }

    // Вычисление случайной позиции на игровом поле.
    Vector3 get_next_position() {
        // Dividing by 32 turns design pixels into world units: x falls in [-9.375, 6.25) and y in
        // [-4.375, 5).
        float x = Random.Range(-300f, 200f) / 32f;
        float y = Random.Range(-140f, 160f) / 32f;
        // The limit is the diagonal x = 1.875·y, from 600/320. A point to its right is mirrored
        // through the origin: x = 3, y = 1 gives a limit of 1.875, so the point becomes (-3, -1).
        // redboy's Update keeps its own x on the other side of the same line.
        float limit_y = (y / 320f) * 600f;

        if (x > limit_y) {
            x = -x;
            y = -y;
        }

        return new Vector3(x, y, 0);
    }

    void Update() {
        
        // В случае если время вбегания истекло, зацикливаем анимацию перемещения и увеличиваем скорость.
        if (!coming && Time.realtimeSinceStartup > level_controller.time_coming_end) {
            // Once time_coming_end passes, the speed switches to base_speed and arriving at a
            // target now leads to balling.
            coming = true;
            speed = base_speed;
        }

        // Если заяц не провалился обработаем его поведение.
        if (!confuse) {
            // Поведение заяца при перемещении.
            if (action == "walk") {
                // Вычисляем необходимый рост скорости в этом кадре в связи с расстоянием.
                float move_distance = speed * Time.deltaTime;

                // Если мы находится в небольшом радиусе от целевой позиции, мы принимаем решение установить его в целевую позицию.
                if (Vector3.Distance(transform.position, target_position) < move_distance) {
                    // During the run-in, a character that has arrived stays in walk at its target
                    // and comes back to this branch every frame; once coming is set, the next
                    // frame moves it to balling.
                    really_walking = false;
                    transform.position = target_position;
                    animator.ResetTrigger("walk_end");
                    animator.SetTrigger("walk_end");

                    if (coming) {
                        action = "balling";
                        action_time_end = Time.realtimeSinceStartup + Random.Range(0.41f, 2.5f);
                    }
                } else {
                    // With speed 4 and a 0.02 s frame, each step moves 0.08 units.
                    Vector3 delta = Vector3.ClampMagnitude(target_position - transform.position, move_distance);
                    transform.position = transform.position + delta;
                }

            // Поведение заяца при перед броском.
            } else if (action == "balling" && Time.realtimeSinceStartup > action_time_end) {
                if (Random.Range(0f, 100f) < 60f) {
                    action = "swing";
                    animator.SetTrigger("swing");
                    action_time_end = Time.realtimeSinceStartup + Random.Range(0.625f, 1.875f);  // 15..45
                } else {
                    really_walking = true;
                    target_position = get_next_position();
                    action = "walk";
                    animator.ResetTrigger("walk_end");
                    animator.SetTrigger("walk");
                    action_time_end = 0f;
                }

            // Поведение заяца при броске.
            } else if (action == "swing" && Time.realtimeSinceStartup > action_time_end) {

                // This target is used only after set_action_walk returns the action to walk,
                // because the action stays swing here.
                target_position = get_next_position();
                animator.SetTrigger("throw");
                // The 10 s are added to the old deadline, so a character left in swing throws
                // again 10 s after the previous deadline.
                action_time_end = action_time_end + 10;

                Transform snowball = Instantiate(snowball_object);
                snowball.position = transform.position + new Vector3(-0.25f, 0.125f, 0f);

                global::snowball snowball_script = snowball.GetComponent<global::snowball>();
                snowball_script.force = Random.Range(0.2f, 1f);
                snowball_script.dir = 1;
                snowball_script.team = "greenboy";

            } else if (Time.realtimeSinceStartup > action_time_end) {

                // Предварительный выбор действия.
                switch (action) {
                    
                    case "dance_up":
                        // Each step picks one of the two other steps at 50% each, so a step never
                        // repeats twice in a row.
                        action = Random.Range(0f, 100f) < 50f ? "dance_left" : "dance_right";
                        break;

                    case "dance_left":
                        action = Random.Range(0f, 100f) < 50f ? "dance_up" : "dance_right";
                        break;

                    case "dance_right":
                        action = Random.Range(0f, 100f) < 50f ? "dance_up" : "dance_left";
                        break;
                }
            
                // Выбор и активация дейтващей анимации зайца.
                switch (action) {
                    
                    case "dance_up":
                        animator.SetTrigger("dance_up");
                        // dance_up lasts 0.2 s here; win starts the sequence with a 0.3 s
                        // dance_up.
                        action_time_end = Time.realtimeSinceStartup + 0.2f;
                        break;

                    case "dance_left":
                        animator.SetTrigger("dance_left");
                        action_time_end = Time.realtimeSinceStartup + Random.Range(0.1f, 1.5f);
                        break;

                    case "dance_right":
                        animator.SetTrigger("dance_right");
                        action_time_end = Time.realtimeSinceStartup + Random.Range(0.1f, 1.5f);
                        break;
                }
            }
        }
    }
}
