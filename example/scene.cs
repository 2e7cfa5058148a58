using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of loading the game's scene: builds in code the camera, the UI, the three
/// controllers and the prefabs that the scripts in src/ expect. Art and sounds are blank
/// placeholders; the animation events are those that the scripts' public methods are there for.
/// </summary>
public static class scene {

    public static level_controller level;
    public static Text stage_text;
    public static Text score_text;
    public static Animator game_end;
    public static GameObject end_text;

    public static void load(int width, int height) {
        // Reset comes first because it drops every object in Engine's list, so anything made
        // before it would vanish from the scene.
        Engine.Reset();
        Screen.SetResolution(width, height, false);
        // A new load starts the scripts' static state anew, as a new start of the player would.
        level_controller.redboy.Clear();
        level_controller.greenboy.Clear();
        level_controller.redboy_corpse.Clear();
        level_controller.greenboy_corpse.Clear();
        level_controller.score = 0;

        GameObject camera = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag among live objects; the z of -10 is added back
        // when screen points become world points.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        // UI, in 600x320 design pixels.
        stage_text = text("stage_text", null, 24, "", 300, 40);
        // This animator has no events, so triggers set on it only record parameters and
        // lastTrigger.
        Animator stage_animator = stage_text.gameObject.AddComponent<Animator>();
        GameObject panel = new GameObject("game_end");
        RectTransform panel_rect = panel.AddComponent<RectTransform>();
        // The host reads this animator's lastTrigger to tell whether the end panel is shown.
        game_end = panel.AddComponent<Animator>();
        score_text = text("score", panel_rect, 16, "SCORE: 0", 200, 30);
        Text win_text = text("game_end_text", panel_rect, 20, "GAME OVER", 300, 40);
        end_text = win_text.gameObject;
        Text credits_text = text("credits_text", panel_rect, 10, "CREDITS: placeholder", 300, 200);
        // Credits start hidden; status reports credits whenever end_text is inactive.
        credits_text.gameObject.SetActive(false);
        Text credits_button = text("credits_button", panel_rect, 12, "CREDITS", 100, 30);
        Text new_game_button = text("new_game_button", panel_rect, 12, "NEW GAME", 100, 30);

        // Prefabs: kept inactive, copied by Instantiate.
        GameObject snowball_prefab = prefab("snowball", 0.4f, 0.4f, ("fall", "destroy", 0.5f));
        snowball_prefab.tag = "snowball";
        snowball_prefab.AddComponent<snowball>();
        GameObject shadow = new GameObject("shadow");
        // As a child, the shadow is copied with every snowball; localPosition, set after
        // parenting, puts it 0.6 units below the ball.
        shadow.transform.parent = snowball_prefab.transform;
        shadow.transform.localPosition = new Vector3(0, -0.6f, 0);

        redboy_power_draw power_bar = inactive<redboy_power_draw>("power_bar");
        power_bar.snowball_object = snowball_prefab.transform;
        power_bar.style = new GUIStyle();

        greenboy_corpse green_corpse = inactive<greenboy_corpse>("greenboy_corpse");
        green_corpse.gameObject.AddComponent<SpriteRenderer>();
        green_corpse.death_list = new[] { new Sprite { name = "greenboy_death_1" }, new Sprite { name = "greenboy_death_2" } };
        redboy_corpse red_corpse = inactive<redboy_corpse>("redboy_corpse");
        red_corpse.gameObject.AddComponent<SpriteRenderer>();
        red_corpse.death_list_r = new[] { new Sprite { name = "redboy_death_1" }, new Sprite { name = "redboy_death_2" } };

        // Each tuple is parameter, function and delay. Setting catch schedules can_die_off at
        // once, and deconfuse and can_die_on 0.5 s later. A zero-delay event is due in the same
        // frame when the parameter is set before the frame's animation-event step, as it is during
        // Update.
        GameObject green = prefab("greenboy", 1f, 1.5f,
            ("catch", "can_die_off", 0f), ("catch", "deconfuse", 0.5f), ("catch", "can_die_on", 0.5f),
            ("die", "die", 0.5f), ("throw", "set_action_walk", 0.4f));
        greenboy green_script = green.AddComponent<greenboy>();
        // Instantiate redirects a copied field only when it points inside the copied hierarchy, so
        // every copy keeps these references to the shared inactive prefabs.
        green_script.corpse_object = green_corpse.gameObject;
        green_script.snowball_object = snowball_prefab.transform;

        GameObject red = prefab("redboy", 1f, 1.5f,
            ("catch_r", "can_die_off", 0f), ("catch_r", "deconfuse", 0.5f), ("catch_r", "can_die_on", 0.5f),
            ("die_r", "die_r", 0.5f));
        redboy red_script = red.AddComponent<redboy>();
        red_script.corpse_object = red_corpse.gameObject;
        red_script.power_drawer = power_bar.transform;
        // The handle is made after the body's collider, so in every copy it is the later of the
        // two. The press goes to the last collider under the pointer, and the handle's 1.5x2 box,
        // centred like the body's 1x1.5 box, covers it. So a press on a red thrower reaches the
        // handle's object.
        GameObject handle = new GameObject("mouse_collision");
        handle.transform.parent = red.transform;
        handle.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2f);
        handle.AddComponent<redboy_mouse_collision>();

        // The scene's own objects wake once their fields are set.
        global_settings settings = inactive<global_settings>("global_settings");
        settings.game_end = panel_rect;
        settings.rect_score = (RectTransform)score_text.transform;
        settings.rect_credits_button = (RectTransform)credits_button.transform;
        settings.rect_new_game_button = (RectTransform)new_game_button.transform;
        settings.text_score = score_text;
        settings.text_credits_button = credits_button;
        settings.text_new_game_button = new_game_button;
        settings.text_stage = stage_text;
        settings.text_credits = credits_text;
        settings.text_win = win_text;

        sound_controller sounds = inactive<sound_controller>("sound_controller");
        // Every public AudioClip field gets a blank clip named after the field, and every
        // AudioClip[] field gets two clips with _1 and _2 appended. AudioSource.Play records clip
        // names, so the host lists these names as sounds.
        foreach (FieldInfo field in typeof(sound_controller).GetFields()) {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sounds, clip(field.Name));
            if (field.FieldType == typeof(AudioClip[])) field.SetValue(sounds, new[] { clip(field.Name + "_1"), clip(field.Name + "_2") });
        }

        level = inactive<level_controller>("level_controller");
        level.redboy_object = red.transform;
        level.greenboy_object = green.transform;
        level.stage_text_object = (RectTransform)stage_text.transform;
        level.game_end_animator = game_end;
        level.game_end_score = score_text;
        level.game_end_credits_text = credits_text.gameObject;
        level.game_end_text = end_text;

        // Activating wakes each controller, so Awake runs for settings, then sounds, then the
        // level.
        settings.gameObject.SetActive(true);
        sounds.gameObject.SetActive(true);
        level.gameObject.SetActive(true);
    }

    static Text text(string name, Transform parent, int font_size, string content, float width, float height) {
        GameObject item = new GameObject(name);
        // Adding a RectTransform replaces the object's Transform, so later casts of transform to
        // RectTransform hold; a null parent leaves the text at the root.
        RectTransform rect = item.AddComponent<RectTransform>();
        rect.parent = parent;
        rect.sizeDelta = new Vector2(width, height);
        Text text = item.AddComponent<Text>();
        text.fontSize = font_size;
        text.text = content;
        return text;
    }

    static T inactive<T>(string name) where T : Component, new() {
        GameObject item = new GameObject(name);
        // Deactivated before AddComponent, since AddComponent on an active object wakes it at
        // once.
        item.SetActive(false);
        return item.AddComponent<T>();
    }

    // An inactive object with a box collider and an animator whose clips raise the given events.
    static GameObject prefab(string name, float width, float height, params (string parameter, string function, float time)[] events) {
        GameObject item = new GameObject(name);
        // Kept inactive, the prefab gets no frames, triggers or counts; Instantiate makes each
        // copy active.
        item.SetActive(false);
        item.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        Animator animator = item.AddComponent<Animator>();
        foreach ((string parameter, string function, float time) e in events) {
            // One parameter can hold several events; catch above gets three.
            if (!animator.events.ContainsKey(e.parameter)) animator.events[e.parameter] = new List<AnimationEvent>();
            animator.events[e.parameter].Add(new AnimationEvent { functionName = e.function, time = e.time });
        }
        return item;
    }

    // A blank clip of one second.
    static AudioClip clip(string name) {
        // 44100 samples at 44100 Hz give a length of one second, on one channel.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
