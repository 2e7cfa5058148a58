/*
 * Fits a 600 by 320 design layout to the screen once at startup. A single scale factor from the
 * tighter screen axis sets the camera size so one world unit spans 32 design pixels, and the same
 * factor enlarges the end panel, the buttons and the font sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class global_settings : MonoBehaviour {

    public RectTransform game_end;
    public RectTransform rect_score;
    public RectTransform rect_credits_button;
    public RectTransform rect_new_game_button;

    public Text text_score;
    public Text text_credits_button;
    public Text text_new_game_button;
    public Text text_stage;
    public Text text_credits;
    public Text text_win;

    public static float scale;

    void Awake() {
        // For a 1920×1080 screen this is min(3.2, 3.375) = 3.2, so the width is filled and the
        // height keeps margins.
        scale = Mathf.Min(Screen.width / 600f, Screen.height / 320f);
        Camera.main.orthographicSize = Screen.height / 2f / 32f / scale;
        game_end.sizeDelta = new Vector2(600f * scale, 320f * scale);
        rect_score.sizeDelta *= scale;
        rect_credits_button.sizeDelta *= scale;
        rect_new_game_button.sizeDelta *= scale;
        // The cast truncates, so a size 15 font at scale 1.5 becomes 22.
        text_score.fontSize = (int)(text_score.fontSize * scale);
        text_credits_button.fontSize = (int)(text_credits_button.fontSize * scale);
        text_new_game_button.fontSize = (int)(text_new_game_button.fontSize * scale);
        text_stage.fontSize = (int)(text_stage.fontSize * scale);
        text_credits.fontSize = (int)(text_credits.fontSize * scale);
        text_win.fontSize = (int)(text_win.fontSize * scale);
    }
}
