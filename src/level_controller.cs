using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Runs the stages: builds start and target positions, spawns both teams, detects who won and
/// manages the end panel.
/// </summary>
public class level_controller : MonoBehaviour {

    public Transform redboy_object;                     // Эти поля используются при создании объектов во время наличия их экземпляров в сцене.
    public Transform greenboy_object;                   // Эти поля используются при создании объектов во время наличия их экземпляров в сцене.
    public RectTransform stage_text_object;             // Эти поля используются при создании объектов во время наличия их экземпляров в сцене.
    public Animator game_end_animator;                  // Аниматор на скрытой панели "Game end".
    public Text game_end_score;                         // Текст из панели "Game end". В него будет помещён счёт игрока.
    public GameObject game_end_credits;                 // Панель "Credits". Она будет спрятана в игре.
    public GameObject game_end_credits_text;            // Текст из панели "Game end", который будет показан после нажатия на кнопку CREDITS.
    public GameObject game_end_text;                    // Текст из панели "Game end", который будет спрятан после нажатия на кнопку CREDITS.
    /// <summary>
    /// Shared by all throwers as the moment they switch from entry speed to normal play.
    /// </summary>
    public static float time_coming_end;                // Время окончания вбегания в локацию всех игроков. Используется в скриптах redboy и greenboy.

    /// <summary>
    /// Pair of start and end points, written in 600x320 design pixels and converted to world units
    /// in Start.
    /// </summary>
    private class Array {
        public Vector3 start;                           // Начальная позиция.
        public Vector3 end;                             // Конечная позиция.

        public Array(float x1, float y1, float x2, float y2) {
            start = new Vector3(x1, y1, 0f);
            end = new Vector3(x2, y2, 0f);
        }
    }
    private Array[][] green_start_pos;                  // Координаты появления и места назначения зайцев на всех локациях.
    private Array[] red_start_pos;                      // Координаты появления и места назначения ежей на всех локациях.

    /// <summary>
    /// Static lists outlive a single stage and are emptied only in new_level.
    /// </summary>
    public static List<Object> redboy_corpse = new List<Object>();      // Мва списка префабов трупов зайцев и ежей текущей локации.
    public static List<Object> greenboy_corpse = new List<Object>();    // Мва списка префабов трупов зайцев и ежей текущей локации.
    public static List<Transform> redboy = new List<Transform>();       // Мва списка указателей на позиции зайцев и ежей текущей локации.
    public static List<Transform> greenboy = new List<Transform>();     // Мва списка указателей на позиции зайцев и ежей текущей локации.

	private int level;                                  // Номер локации.
	public static int score = 0;                        // Счёт игрока.
	private Text stage_text;                            // Текст, который появляется в начале локации ("LEVEL 1").
	private Animator stage_text_animator;               // Аниматор для текста, который появляется в начале локации ("LEVEL 1").
	private bool somebody_win;                          // Одно из условий окончания локации ("Ежи выиграли" или "Зайцы выиграли").
    private float time_game_start;                      // Время начала игры.

    void Awake() {
        stage_text = stage_text_object.gameObject.GetComponent<Text>();
        stage_text_animator = stage_text_object.gameObject.GetComponent<Animator>();
    }

	void Start () {
        /********** Определим координаты появления и места назначения зайцев на всех локациях. ***********/
        green_start_pos = new Array[10][];  // 0..9

        green_start_pos[0] = new Array[3];
        green_start_pos[0][0] = new Array(-20f, -60f, 180f, 40f);
        green_start_pos[0][1] = new Array(-130f, -60f, 70f, 40f);
        green_start_pos[0][2] = new Array(-130f, 1f, 70f, 100f);

        green_start_pos[1] = new Array[5];
        green_start_pos[1][0] = new Array(-20f, -60f, 180f, 40f);
        green_start_pos[1][1] = new Array(-130f, -60f, 70f, 40f);
        green_start_pos[1][2] = new Array(-130f, 1f, 70f, 100f);
        green_start_pos[1][3] = new Array(-50f, -100f, -2f, -99f);
        green_start_pos[1][4] = new Array(-50f, 1f, -49f, 1f);

        green_start_pos[2] = new Array[7];
        green_start_pos[2][0] = new Array(-20f, -60f, 180f, 40f);
        green_start_pos[2][1] = new Array(-130f, -60f, 70f, 40f);
        green_start_pos[2][2] = new Array(-130f, 1f, 70f, 100f);
        green_start_pos[2][3] = new Array(-50f, 100f, -51f, 101f);
        green_start_pos[2][4] = new Array(-50f, 150f, -51f, 151f);
        green_start_pos[2][5] = new Array(-100f, -50f, -101f, -51f);
        green_start_pos[2][6] = new Array(-150f, -50f, -151f, -50f);

        green_start_pos[3] = new Array[9];
        green_start_pos[3][0] = new Array(-20f, -60f, 180f, 40f);
        green_start_pos[3][1] = new Array(-130f, -60f, 70f, 40f);
        green_start_pos[3][2] = new Array(-130f, 1f, 70f, 100f);
        green_start_pos[3][3] = new Array(-50f, 100f, -51f, 101f);
        green_start_pos[3][4] = new Array(-50f, 150f, -51f, 151f);
        green_start_pos[3][5] = new Array(-100f, -50f, -101f, -51f);
        green_start_pos[3][6] = new Array(-150f, -50f, -151f, -50f);
        green_start_pos[3][7] = new Array(-100f, -50f, -101f, -51f);
        green_start_pos[3][8] = new Array(-150f, -50f, -151f, -50f);

        green_start_pos[4] = new Array[12];
        green_start_pos[4][0] = new Array(-20f, -60f, 180f, 40f);
        green_start_pos[4][1] = new Array(-130f, -60f, 70f, 40f);
        green_start_pos[4][2] = new Array(-130f, 1f, 70f, 100f);
        green_start_pos[4][3] = new Array(-50f, 100f, -51f, 101f);
        green_start_pos[4][4] = new Array(-50f, 150f, -51f, 151f);
        green_start_pos[4][5] = new Array(160f, -50f, 160f, 80f);
        green_start_pos[4][6] = new Array(-150f, -50f, 270f, 90f);
        green_start_pos[4][7] = new Array(-100f, -50f, 160f, 150f);
        green_start_pos[4][8] = new Array(-150f, -50f, 300f, 140f);
        green_start_pos[4][9] = new Array(-50f, 100f, 400f, 150f);
        green_start_pos[4][10] = new Array(-50f, 150f, -51f, 151f);
        green_start_pos[4][11] = new Array(-50f, 100f, 300f, 205f);
        // Stage 5 starts every thrower 400 px left and 200 px above its target as design
        // coordinates, so they run in diagonally.
        foreach (Array n in green_start_pos[4]) {
            n.start.x = n.end.x - 400;
            n.start.y = n.end.y - 200;
        }

        green_start_pos[5] = new Array[12];
        green_start_pos[5][0] = new Array(-20f, -60f, 520f, 40f);
        green_start_pos[5][1] = new Array(-130f, -60f, 460f, 80f);
        green_start_pos[5][2] = new Array(-130f, 1f, 400f, 130f);
        green_start_pos[5][3] = new Array(-50f, 100f, 340f, 165f);
        green_start_pos[5][4] = new Array(-50f, 150f, 280f, 200f);
        green_start_pos[5][5] = new Array(160f, -50f, 230f, 250f);
        green_start_pos[5][6] = new Array(-150f, -50f, 470f, 40f);
        green_start_pos[5][7] = new Array(-100f, -50f, 410f, 80f);
        green_start_pos[5][8] = new Array(-150f, -50f, 340f, 130f);
        green_start_pos[5][9] = new Array(-50f, 100f, 280f, 165f);
        green_start_pos[5][10] = new Array(-50f, 150f, 230f, 200f);
        green_start_pos[5][11] = new Array(-50f, 100f, 180f, 250f);
        // On stage 6 the first six throwers enter from the left in a staggered line 8 px apart;
        // the rest come from below the target x.
        for (int n = 0; n < green_start_pos[5].Length; n++) {
            if (n < 6) {
                green_start_pos[5][n].start.x = -450 - (n * 8);
                green_start_pos[5][n].start.y = green_start_pos[5][n].end.y;
            } else {
                green_start_pos[5][n].start.x = green_start_pos[5][n].end.x;
                green_start_pos[5][n].start.y = -350 - (n * 8);
            }
        }

        green_start_pos[6] = new Array[12];
        green_start_pos[6][0] = new Array(-20f, -60f, 400f, 80f);
        green_start_pos[6][1] = new Array(-130f, -60f, 435f, 70f);
        green_start_pos[6][2] = new Array(-130f, 1f, 435f, 105f);
        green_start_pos[6][3] = new Array(-50f, 100f, 345f, 135f);
        green_start_pos[6][4] = new Array(-50f, 150f, 310f, 175f);
        green_start_pos[6][5] = new Array(160f, -50f, 350f, 175f);
        green_start_pos[6][6] = new Array(-150f, -50f, 85f, 220f);
        green_start_pos[6][7] = new Array(-100f, -50f, 135f, 220f);
        green_start_pos[6][8] = new Array(-150f, -50f, 180f, 220f);
        green_start_pos[6][9] = new Array(-50f, 100f, 110f, 260f);
        green_start_pos[6][10] = new Array(-50f, 150f, 155f, 260f);
        green_start_pos[6][11] = new Array(-50f, 100f, 125f, 290f);
        // The bound borrows stage 5's length; it works only while both arrays hold 12 entries.
        for (int n = 0; n < green_start_pos[4].Length; n++) {
            if (n < 3) {
                green_start_pos[6][n].start.x = green_start_pos[6][n].end.x;
                green_start_pos[6][n].start.y = -250;
            } else if (n < 6) {
                green_start_pos[6][n].start.x = green_start_pos[6][n].end.x;
                green_start_pos[6][n].start.y = -350;
            } else {
                green_start_pos[6][n].start.x = green_start_pos[6][n].end.x - 400;
                green_start_pos[6][n].start.y = green_start_pos[6][n].end.y - 200;
            }
        }

        green_start_pos[7] = new Array[12];
        green_start_pos[7][0] = new Array(-20f, -60f, 400f, 80f);
        green_start_pos[7][1] = new Array(-130f, -60f, 435f, 70f);
        green_start_pos[7][2] = new Array(-130f, 1f, 435f, 105f);
        green_start_pos[7][3] = new Array(-50f, 100f, 345f, 135f);
        green_start_pos[7][4] = new Array(-50f, 150f, 310f, 175f);
        green_start_pos[7][5] = new Array(160f, -50f, 350f, 175f);
        green_start_pos[7][6] = new Array(-150f, -50f, 85f, 220f);
        green_start_pos[7][7] = new Array(-100f, -50f, 135f, 220f);
        green_start_pos[7][8] = new Array(-150f, -50f, 180f, 220f);
        green_start_pos[7][9] = new Array(-50f, 100f, 110f, 260f);
        green_start_pos[7][10] = new Array(-50f, 150f, 155f, 260f);
        green_start_pos[7][11] = new Array(-50f, 100f, 125f, 290f);
        for (int n = 0; n < green_start_pos[4].Length; n++) {
            // The first six targets are copies of the last six shifted 150 right and 150 up, so
            // entries 6 to 11 must be set before this loop reads them.
            if (n < 6) {
                green_start_pos[7][n].end.x = green_start_pos[7][n + 6].end.x + 150;
                green_start_pos[7][n].end.y = green_start_pos[7][n + 6].end.y - 150;
            }
            green_start_pos[7][n].start.x = green_start_pos[7][n].end.x - 400;
            green_start_pos[7][n].start.y = green_start_pos[7][n].end.y - 200;
        }

        green_start_pos[8] = new Array[50];
        for (int n = 0; n < green_start_pos[8].Length; n++) {
            // Stage 9 has 50 throwers with random targets, drawn again each time Start runs.
            green_start_pos[8][n] = new Array(-50f, 100f, Random.Range(50f, 250f), Random.Range(50f, 250f));
        }

        green_start_pos[9] = new Array[75];
        for (int n = 0; n < green_start_pos[9].Length; n++) {
            // Stage 10 splits 75 throwers into three groups of 25 with the three stage-1 paths.
            if (n < green_start_pos[9].Length / 3) {
                green_start_pos[9][n] = new Array(-20f, -60f, 180f, 40f);
            } else if (n < (green_start_pos[9].Length / 3) * 2) {
                green_start_pos[9][n] = new Array(-130f, -60f, 70f, 40f);
            } else {
                green_start_pos[9][n] = new Array(-130f, 1f, 70f, 100f);
            }
        }

        /********** Определим координаты появления и места назначения ежей на всех локациях. ***********/
        red_start_pos = new Array[3];
        red_start_pos[0] = new Array(0f, 0f, 460f, 195f);
        red_start_pos[1] = new Array(0f, 0f, 430f, 255f);
        red_start_pos[2] = new Array(0f, 0f, 320f, 245f);
        foreach (Array n in red_start_pos) {
            // Red throwers start 200 px right and 100 px down the screen from their targets,
            // then run in.
            n.start = n.end + new Vector3(200, 100, 0);
        }

        /********** Скорректируем всё что мы определили в предыдущих строках, согласно внутреннему размеру игрового поля. ***********/
        foreach (Array[] n in green_start_pos) {
            foreach (Array m in n) {
                // Design to world: x shifts by half of 600, y flips around 160 because screen y
                // grows downward; e.g. (460,195) becomes (5, -1.09).
                m.start.x = (m.start.x - 300) / 32f;
                m.start.y = (160 - m.start.y) / 32f;
                m.end.x = (m.end.x - 300) / 32f;
                m.end.y = (160 - m.end.y) / 32f;
            }
        }
        foreach (Array n in red_start_pos) {
            n.start.x = (n.start.x - 300) / 32f;
            n.start.y = (160 - n.start.y) / 32f;
            n.end.x = (n.end.x - 300) / 32f;
            n.end.y = (160 - n.end.y) / 32f;
        }

        // The first game's time counts from here, as later ones count from play_again.
        time_game_start = Time.realtimeSinceStartup;

        // All positions must be converted before the first stage spawns.
        new_level();
    }

    // Создание локации
    void new_level() {
        somebody_win = false;

        // Заставляем появляться комментарий до начала каждой новой локации, кроме первой.
        if (level > 0) {
            sound_controller.instance.play_start_new_level();
            string level_text = "";
            // The label shows the stage number, level + 1.
            switch (level) {
                case 1: level_text = "2"; break;
                case 2: level_text = "3"; break;
                case 3: level_text = "4"; break;
                case 4: level_text = "5"; break;
                case 5: level_text = "6"; break;
                case 6: level_text = "7"; break;
                case 7: level_text = "8"; break;
                case 8: level_text = "9"; break;
                case 9: level_text = "10"; break;
            }
            stage_text.text = "Level " + level_text;
            stage_text_animator.SetTrigger("show_blue");
        } else {
            stage_text.text = "Seasons greeting";
            stage_text_animator.SetTrigger("show");
        }

        // Уничтожаем трупы зайцев и ежей предыдущей локации.
        foreach (Object n in redboy_corpse) { Destroy(n); }
        foreach (Object n in greenboy_corpse) { Destroy(n); }

        // Очищаем списки от информации о трупах зайцев и ежей.
        redboy_corpse.Clear();
        greenboy_corpse.Clear();

        // Уничтожаем зайцев и ежей предыдущей локации.
        foreach (Transform n in redboy) { Destroy(n.gameObject); }
        foreach (Transform n in greenboy) { Destroy(n.gameObject); }

        // Очищаем списки от информации о зайцах и ежах.
        redboy.Clear();
        greenboy.Clear();

        // Создаём новых зайцев с позициями и скоростями поведения, соответствующими локации.
        foreach (Array n in green_start_pos[level]) {
            Transform character = Instantiate(greenboy_object);
            character.position = n.start;
            greenboy greenboy_script = character.GetComponent<greenboy>();
            greenboy_script.target_position = n.end;

            // Entry speed by stage: 4 on stages 1 to 4 and 10, 11 on stage 6, otherwise 6.
            if (level < 4 || level == 9) {
                greenboy_script.coming_speed = 4;
            } else if (level == 5) {
                greenboy_script.coming_speed = 11;
            } else {
                greenboy_script.coming_speed = 6;
            }
        }

        // Создаём новых ежей с позициями, соответствующими локации.
        foreach (Array n in red_start_pos) {
            Transform character = Instantiate(redboy_object);
            character.position = n.start;
            redboy redboy_script = character.GetComponent<redboy>();
            redboy_script.target_position = n.end;
            redboy_script.speed = 4f;
        }

        // Установим время окончания вбегания в локацию всех игроков.
        time_coming_end = Time.realtimeSinceStartup + 4f;
    }

    // Окончательное вычисление счёта для игрока.
    void set_score() {
        // Elapsed seconds are capped at 999 so they fit in the low three digits of the score.
        int time = (int)(Time.realtimeSinceStartup - time_game_start);
        time = Mathf.Min(time, 999);
        // Hits become the thousands; e.g. 25 hits in 130 seconds gives 25130.
        score = (score * 1000) + time;
        game_end_score.text = "SCORE: " + score.ToString();
    }

    // В завершении в этой функции будет выполняться отображение и настройка панели игры "Game end" при победе ежей.
    void red_win() {
        // somebody_win is set first so Update stops checking for winners.
        somebody_win = true;
        level++;

        // Если локация не последняя начать новую.
        if (level < green_start_pos.Length) {
            new_level();

        // Если локация последняя, то отобразим панель "Game end".
        } else {
            game_end_animator.SetTrigger("show");
            sound_controller.instance.play_win();

            foreach (Transform n in redboy) {
                n.gameObject.GetComponent<redboy>().win();
            }

            set_score();
        }
    }

    // В завершении в этой функции будет выполняться отображение и настройка панели игры "Game end" при победе зайцев.
    void green_win() {
        // The laugh flag is cleared again only by play_again.
        sound_controller.instance.laugh = true;
        somebody_win = true;
        game_end_animator.SetTrigger("show");

        foreach (Transform n in greenboy) {
            n.gameObject.GetComponent<greenboy>().win();
        }

        set_score();
    }


    /******************************** Кнопки игры CREDITS и NEW GAME ********************************/
    public void show_credits() {
        game_end_text.SetActive(false);
        game_end_credits_text.SetActive(true);
    }

    /// <summary>
    /// A new game's time counts from the click.
    /// </summary>
    public void play_again() {
        level = 0;
        score = 0;
        sound_controller.instance.laugh = false;
        time_game_start = Time.realtimeSinceStartup;
        game_end_text.SetActive(true);
        game_end_credits_text.SetActive(false);
        game_end_animator.SetTrigger("hide");
        new_level();
    }

    void Update () {
        // Пока не победил никто.
        if (!somebody_win) {
            // Если зайцы - проиграли, то ежи выиграли.
            if (greenboy.Count == 0) { red_win(); }

            // Если ежи - проиграли, то зайцы выиграли.
            if (redboy.Count == 0) { green_win(); }
        }
	}
}
