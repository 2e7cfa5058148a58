using UnityEngine;

/// <summary>
/// Player thrower; it runs in, then is dragged by mouse and throws on release through the power
/// bar.
/// </summary>
public class redboy : MonoBehaviour {

    /// <summary>
    /// Overwritten to 4 by new_level on every spawn.
    /// </summary>
    public float speed = 3f;                            // Скорость при вбегании на игровое поле.
    public Vector3 target_position;                     // Позиция x:y ежа при достижении которой он встанет.
    public Object corpse_object;                        // Префаб трупа ежа.
    public Transform power_drawer;                      // Префаб шкалы мощности, которая будет отображаться при нажатии на ежа.

    private Animator animator;
    private bool coming;
    private bool can_die = true;
    private bool in_way;
    private int hitpoints = 2;
    private bool confuse;
    private Transform power_bar_transform;

    void Awake() {
        animator = GetComponent<Animator>();
        // Registered in Awake so the list is filled in the spawning frame; an empty list means the
        // computer wins.
        level_controller.redboy.Add(transform);
    }

    /// <summary>
    /// Must leave the shared list before destruction or the loss is never detected.
    /// </summary>
    public void die_r() {
        Instantiate(corpse_object, transform.position, transform.rotation);
        level_controller.redboy.Remove(transform);
        Destroy(gameObject);
    }

    public void can_die_on() {
        can_die = true;
    }

    public void can_die_off() {
        can_die = false;
    }

    public void deconfuse() {
        confuse = false;
    }

    /// <summary>
    /// Sets confuse so the thrower ignores further mouse input after the game ends.
    /// </summary>
    public void win() {
        confuse = true;
        if (in_way) {
            in_way = false;
            Destroy(power_bar_transform.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "snowball" && can_die && other.gameObject.GetComponent<snowball>().team == "greenboy") {
            // A hit cancels an aiming drag and removes its power bar.
            if (in_way) {
                in_way = false;
                Destroy(power_bar_transform.gameObject);
            }

            animator.SetBool("catch_first_r", false);
            Destroy(other.gameObject);
            hitpoints--;
            confuse = true;

            switch (hitpoints) {
                
                case 1:
                    animator.SetTrigger("catch_r");
                    animator.SetBool("catch_first_r", true);
                    sound_controller.instance.play_catch();
                    sound_controller.instance.play_catch_red_additional();
                    break;
                
                case 0:
                    animator.SetTrigger("catch_r");
                    animator.SetBool("die_r", true);
                    break;
            }
        }
    }

    // Функция будет выполняться при нажатии на нашего ежа.
    public void OnMouseDownTrigger() {

        // Перерисовываем шкалу мощности.
        if (coming && !confuse) {
            in_way = true;
            animator.SetTrigger("swing");
            power_bar_transform = Instantiate(power_drawer);
            power_bar_transform.parent = gameObject.transform;
            power_bar_transform.localPosition = Vector3.zero;
        }
    }

    // Функция будет выполняться в момент отпускания мыши.
    public void OnMouseUpTrigger() {

        // Выполняем бросок снежка.
        if (coming && in_way) {
            in_way = false;
            animator.SetTrigger("throw");
            // Throw origin is offset to the right, mirroring the computer's leftward offset.
            power_bar_transform.GetComponent<redboy_power_draw>().Throw(transform.position + new Vector3(0.25f, 0.125f, 0f));
        }
    }

    void Update() {

        // В случае если ежик ещё не вбежал, позиционируем его.
        if (!coming) {

            // Вычисляем необходимый рост скорости в этом кадре в связи с расстоянием.
            float move_distance = speed * Time.deltaTime;

            // Если мы находится в небольшом радиусе от целевой позиции, мы принимаем решение установить его в целевую позицию.
            if (Vector3.Distance(transform.position, target_position) < move_distance) {
                transform.position = target_position;
                animator.SetTrigger("walk_end");
                coming = true;
            } else {
                Vector3 delta = Vector3.ClampMagnitude(target_position - transform.position, move_distance);
                transform.position = transform.position + delta;
            }

        // Если вбежали полностью отслеживаем перемещения мыши в заданной области.
        } else if (in_way && !confuse) {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // x is kept at or right of the diagonal x = y*600/320, the mirror of the rule in
            // greenboy.get_next_position.
            float limit_x = (transform.position.y / 320f) * 600f;
            // The 2.5 unit shift keeps the thrower left of the pointer while dragging.
            float pos_x = Mathf.Max(pos.x - 2.5f, limit_x);

            transform.position = new Vector3(pos_x, pos.y, 0);
        }
    }
}
