/*
 * xUnit facts that drive the snowball game through text commands and check its static state. load
 * builds the scene at a screen size, seeds the random draws with 7 and runs one step; every later
 * action goes through run, whose returned line is searched for sound names such as audio_catch.
 * Helpers press, drag and release red throwers, or call death events directly, to reach a stage or
 * an ending quickly. Assertions read shared statics (level_controller's lists and score,
 * Engine.boxes, scene's texts and animators, Time), so test parallelization is turned off and each
 * test starts with load or scene.load.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the scene as the game's start does, with a fixed seed, and plays it through the
/// player's commands (program.run); animation events such as die are called where the scene's
/// clips would call them.
/// </summary>
public class game_tests {

    /// <summary>
    /// Live views of level_controller's static lists, so a thrower that dies or a stage's new
    /// throwers show up at once.
    /// </summary>
    static List<Transform> reds { get { return level_controller.redboy; } }
    static List<Transform> greens { get { return level_controller.greenboy; } }

    /// <summary>
    /// Seeding after scene.load makes the later draws repeat; the wait is one fixed 0.02 step, so
    /// each test starts one frame in.
    /// </summary>
    static void load(int width = 1200, int height = 640) {
        scene.load(width, height);
        Random.InitState(7);
        run("wait 0.02");
    }

    /// <summary>
    /// InvariantCulture keeps a dot in formatted floats (4.0625, never 4,0625), so commands carry
    /// the same text on every machine; the returned line holds the step's output.
    /// </summary>
    static string run(string format, params object[] args) {
        return program.run(string.Format(CultureInfo.InvariantCulture, format, args));
    }

    static T[] all<T>() where T : Object {
        return Object.FindObjectsOfType<T>();
    }

    static snowball[] balls(string team) {
        return all<snowball>().Where(s => s.team == team).ToArray();
    }

    static void at(float x, float y, Transform thrower) {
        // Compares to two decimal places, so positions such as -1.09375 match within rounding.
        Assert.Equal(x, thrower.position.x, 2);
        Assert.Equal(y, thrower.position.y, 2);
    }

    // Presses a red thrower and keeps it where it is: a drag holds it 2.5 units left of the pointer.
    static void grab(Transform red) {
        Vector3 place = red.position;
        run("press {0} {1}", place.x, place.y);
        run("move {0} {1}", place.x + 2.5f, place.y);
    }

    // Drags the first red thrower to where a full throw hits the target, and throws. A full throw
    // flies 13.24 units left and 7.04 up a second and drops 0.3 a second.
    static string throw_at(Vector3 target) {
        Vector3 place = reds[0].position;
        run("press {0} {1}", place.x, place.y);
        // flight is the time a full throw needs for 6.5 units left, about 0.491 s. For a target at
        // (-3.75, 3.75) the pointer goes to (5, about 0.316), leaving the thrower at (2.5, 0.316),
        // 0.125 + 0.491 * 6.74 ≈ 3.434 below the target.
        float flight = 6.5f / 13.24f;
        run("move {0} {1}", target.x + 6.25f + 2.5f, target.y - 0.125f - flight * (7.04f - 0.3f));
        // Half a second charges a full throw of force 1, as the press-drag-release test shows.
        run("wait 0.5");
        return run("release");
    }

    // The animation event that ends each green thrower's death.
    static string kill_greens() {
        // Iterates a copy, so the loop still runs if die changes the list; the step after it lets
        // the game react, and its output is returned.
        foreach (Transform green in greens.ToList()) green.GetComponent<greenboy>().die();
        return run("wait 0.02");
    }

    static string kill_reds() {
        foreach (Transform red in reds.ToList()) red.GetComponent<redboy>().die_r();
        return run("wait 0.02");
    }

    [Fact]
    public void the_screen_fits_by_the_smaller_ratio() {
        // 1200 by 480 is wider in proportion than the default 1200 by 640; the expected 24, 300
        // and 900 are each 1.5 times 16, 200 and 600, in step with scale 1.5.
        load(1200, 480);
        global_settings settings = all<global_settings>()[0];
        Assert.Equal(1.5f, global_settings.scale);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal(24, settings.text_score.fontSize);
        Assert.Equal(300f, settings.rect_score.sizeDelta.x);
        Assert.Equal(900f, settings.game_end.sizeDelta.x);
    }

    [Fact]
    public void stage_one_runs_in_three_against_three() {
        load();
        Assert.Equal("Seasons greeting", scene.stage_text.text);
        Assert.Equal("show", scene.stage_text.GetComponent<Animator>().lastTrigger);
        // Right after load the throwers are still walking in; 3.8 s later they stand at their
        // places.
        Assert.NotEqual(5f, reds[0].position.x);
        run("wait 3.8");
        Assert.Equal(3, reds.Count);
        Assert.Equal(3, greens.Count);
        at(5f, -1.09375f, reds[0]);
        at(4.0625f, -2.96875f, reds[1]);
        at(0.625f, -2.65625f, reds[2]);
        at(-3.75f, 3.75f, greens[0]);
        at(-7.1875f, 3.75f, greens[1]);
        at(-7.1875f, 1.875f, greens[2]);
    }

    [Fact]
    public void each_cleared_stage_starts_the_next_with_its_count_and_label() {
        load();
        // Ten counts but nine kills: counts[9], the tenth stage's 75, is checked after the loop.
        int[] counts = { 3, 5, 7, 9, 12, 12, 12, 12, 50, 75 };
        for (int stage = 1; stage < 10; stage++) {
            Assert.Equal(counts[stage - 1], greens.Count);
            string line = kill_greens();
            Assert.Equal("Level " + (stage + 1), scene.stage_text.text);
            Assert.Contains("audio_start_new_level", line);
            Assert.Empty(all<greenboy_corpse>());
            Assert.Equal(3, all<redboy>().Length);
        }
        Assert.Equal(75, greens.Count);
    }

    [Fact]
    public void clearing_the_tenth_stage_wins_the_game() {
        load();
        for (int stage = 1; stage < 10; stage++) kill_greens();
        run("wait 2");
        string line = kill_greens();
        Assert.Equal("show", scene.game_end.lastTrigger);
        Assert.Contains("audio_win", line);
        // Game time at the last kill is 0.02 + 9 * 0.02 + 2 + 0.02 = 2.22 s with no hits, hence
        // SCORE: 2.
        Assert.Equal("SCORE: 2", scene.score_text.text);
        // After the win a press on a thrower no longer opens the power bar.
        grab(reds[0]);
        Assert.Empty(all<redboy_power_draw>());
    }

    [Fact]
    public void a_press_aims_a_drag_moves_and_the_release_throws() {
        load();
        run("wait 2");
        Transform red = reds[0];
        run("press {0} {1}", red.position.x, red.position.y);
        Assert.Single(all<redboy_power_draw>());
        // The thrower stays 2.5 left of the pointer, so 8 gives 5.5.
        run("move 8 0");
        at(5.5f, 0f, red);
        // Never left of the diagonal x = y * 600 / 320.
        run("move -5 1");
        run("wait 0.02");
        // At y = 1 the limit is 1 * 600 / 320 = 1.875, so the pointer's -5 - 2.5 is raised to it.
        at(1.875f, 1f, red);
        run("wait 0.5");
        Assert.Equal(8, Engine.boxes.Count);
        // Each next box of the charged bar is greener and has a smaller rect.y than the one
        // before.
        for (int i = 1; i < 8; i++) {
            Assert.True(Engine.boxes[i].color.g > Engine.boxes[i - 1].color.g);
            Assert.True(Engine.boxes[i].rect.y < Engine.boxes[i - 1].rect.y);
        }
        string line = run("release");
        Assert.Equal(1f, Assert.Single(balls("redboy")).force);
        Assert.Contains("audio_snowball_throw_power", line);
        Assert.Empty(all<redboy_power_draw>());
    }

    [Fact]
    public void a_short_charge_throws_weakly_and_the_bar_stops_at_eight_boxes() {
        load();
        run("wait 2");
        grab(reds[0]);
        run("release");
        // A release with no charge time still throws, with force 0.1.
        Assert.Equal(0.1f, Assert.Single(balls("redboy")).force);
        grab(reds[0]);
        // Charging beyond the half second that fills the bar adds no ninth box.
        run("wait 1");
        Assert.Equal(8, Engine.boxes.Count);
    }

    [Fact]
    public void a_press_before_arriving_does_nothing_even_when_released_after() {
        load();
        run("wait 0.5");
        // At 0.52 s a press on the thrower is dropped, and the later release throws nothing.
        run("press {0} {1}", reds[0].position.x, reds[0].position.y);
        Assert.Empty(all<redboy_power_draw>());
        run("wait 2");
        run("release");
        Assert.Empty(all<snowball>());
    }

    [Fact]
    public void a_snowball_flies_drops_by_its_force_lands_and_goes() {
        load();
        run("wait 2");
        grab(reds[0]);
        run("wait 0.24");
        string line = run("release");
        Assert.Contains("audio_snowball_throw_low", line);
        snowball ball = Assert.Single(balls("redboy"));
        Vector3 start = ball.transform.position;
        run("wait 0.2");
        Vector3 now = ball.transform.position;
        // After 0.2 s the ball is 0.2 * 13.244 ≈ 2.649 further left and has risen 0.2 * (7.042 -
        // 0.3 / force), so a weaker throw drops faster.
        Assert.Equal(start.x - 0.2f * 13.244f, now.x, 2);
        Assert.Equal(start.y + 0.2f * (7.042f - 0.3f / ball.force), now.y, 2);
        // Flight lasts force seconds: 0.2 plus force - 0.2 brings the landing sound and the fall
        // trigger.
        line = run("wait {0}", ball.force - 0.2f);
        Assert.Contains("audio_snowball_down", line);
        Assert.Equal("fall", ball.GetComponent<Animator>().lastTrigger);
        Assert.Equal(4, all<AudioSource>().Length);
        run("wait 0.5");
        Assert.Empty(all<snowball>());
        // Each one-shot sound source goes once its clip has ended.
        run("wait 1");
        Assert.Equal(2, all<AudioSource>().Length);
    }

    [Fact]
    public void a_snowball_that_leaves_the_field_goes_without_landing() {
        load();
        run("wait 2");
        run("press {0} {1}", reds[0].position.x, reds[0].position.y);
        // The thrower goes to (5, 2.5); a full throw from there leaves within 0.6 s, before it
        // could land at 1 s.
        run("move 7.5 2.5");
        run("wait 0.5");
        run("release");
        string line = run("wait 0.6");
        Assert.Empty(all<snowball>());
        Assert.DoesNotContain("audio_snowball_down", line);
    }

    [Fact]
    public void the_computer_throws_at_the_reds_or_walks() {
        load();
        Assert.Contains("audio_step", run("wait 4"));
        Vector3[] places = greens.Select(g => g.position).ToArray();
        // Polls one 0.02 step at a time, at most 200 steps (4 s), for the first green throw.
        for (int i = 0; i < 200 && balls("greenboy").Length == 0; i++) run("wait 0.02");
        snowball ball = balls("greenboy")[0];
        Assert.Equal(1f, ball.dir);
        // It starts on its own thrower, who does not count it.
        run("wait 0.04");
        Assert.Contains(ball, all<snowball>());
        Assert.Equal(0, level_controller.score);
        run("wait 10");
        // Places are matched by list index; at least one green must have moved over half a unit
        // from where it stood.
        Assert.Contains(greens, g => Vector3.Distance(g.position, places[greens.IndexOf(g)]) > 0.5f);
    }

    [Fact]
    public void a_green_thrower_scores_each_hit_and_dies_on_the_third() {
        load();
        run("wait 1.8");
        Vector3 target = greens[0].position;
        // The catch sound may fall in the throw's own steps or the half second after, so both
        // outputs are searched.
        Assert.Contains("audio_catch", throw_at(target) + run("wait 0.5"));
        Assert.Equal(1, level_controller.score);
        throw_at(target);
        run("wait 0.1");
        throw_at(target);
        run("wait 0.5");
        Assert.Equal(3, level_controller.score);
        // Three hits on one target score three; within the next half second the thrower is gone
        // and a corpse shows a sprite from its death_list.
        string line = run("wait 0.5");
        Assert.Equal(2, greens.Count);
        greenboy_corpse corpse = Assert.Single(all<greenboy_corpse>());
        Assert.Contains(corpse.GetComponent<SpriteRenderer>().sprite, corpse.death_list);
        Assert.Contains("audio_die", line);
    }

    [Fact]
    public void own_snowballs_and_invulnerable_throwers_are_not_hit() {
        load();
        run("wait 1.8");
        Vector3 target = greens[0].position;
        // can_die_off makes this green ignore hits; after can_die_on below the same throw scores.
        greens[0].GetComponent<greenboy>().can_die_off();
        throw_at(target);
        // The red snowball starts on its own thrower.
        Assert.DoesNotContain("audio_catch", run("wait 0.04"));
        Assert.Single(balls("redboy"));
        run("wait 0.5");
        Assert.Equal(0, level_controller.score);
        greens[0].GetComponent<greenboy>().can_die_on();
        throw_at(target);
        run("wait 0.5");
        Assert.Equal(1, level_controller.score);
    }

    [Fact]
    public void a_red_thrower_hit_loses_its_aim_and_dies_on_the_second() {
        load();
        run("wait 2");
        grab(reds[0]);
        string sounds = "";
        // Holds the aim in 0.1 s steps, up to 60 s, until a green hit removes the power bar,
        // collecting the sounds on the way.
        for (int i = 0; i < 600 && all<redboy_power_draw>().Length > 0; i++) sounds += run("wait 0.1");
        Assert.Empty(all<redboy_power_draw>());
        Assert.Contains("audio_catch_red_additional", sounds);
        Transform red = reds[0];
        Vector3 place = red.position;
        // The first hit sets catch_first_r but not die_r, and a release afterwards throws nothing.
        Assert.True(red.GetComponent<Animator>().GetBool("catch_first_r"));
        Assert.False(red.GetComponent<Animator>().GetBool("die_r"));
        run("release");
        Assert.Empty(balls("redboy"));
        // Waits up to 600 s for a second hit to take this thrower off the list, then expects a
        // corpse where it stood.
        for (int i = 0; i < 6000 && reds.Contains(red); i++) run("wait 0.1");
        Assert.Contains(all<redboy_corpse>(), c => Vector3.Distance(c.transform.position, place) < 0.01f);
    }

    [Fact]
    public void losing_every_red_thrower_ends_the_game_with_laughter() {
        load();
        run("wait 2");
        // Game time at the loss is 0.02 + 2 + 0.02 = 2.04 s; the score still shows 2 after the 7.2
        // s that follow.
        kill_reds();
        // A laugh lasts a second and the next follows within 2.5 more.
        Assert.Contains("audio_laugh", run("wait 3.6"));
        Assert.Contains("audio_laugh", run("wait 3.6"));
        Assert.Equal("show", scene.game_end.lastTrigger);
        Assert.All(greens, g => Assert.StartsWith("dance", g.GetComponent<Animator>().lastTrigger));
        Assert.Equal("SCORE: 2", scene.score_text.text);
    }

    [Fact]
    public void credits_replace_the_end_text() {
        load();
        kill_reds();
        Assert.Contains("panel: shown, credits", run("credits"));
        Assert.False(scene.end_text.activeSelf);
        Assert.True(scene.level.game_end_credits_text.activeSelf);
    }

    [Fact]
    public void a_new_game_starts_stage_one_and_counts_from_the_click() {
        load();
        run("wait 2");
        kill_reds();
        run("wait 3");
        run("new");
        // The mark is taken right after the new game; 3 s plus the kill's 0.02 step gives SCORE:
        // 3, counted from here, not from load.
        float click = Time.realtimeSinceStartup;
        Assert.Equal("hide", scene.game_end.lastTrigger);
        Assert.Equal("Seasons greeting", scene.stage_text.text);
        Assert.Equal(0, level_controller.score);
        Assert.DoesNotContain("audio_laugh", run("wait 3"));
        kill_reds();
        Assert.Equal("SCORE: " + (int)(Time.realtimeSinceStartup - click), scene.score_text.text);
    }

    [Fact]
    public void the_score_is_hits_in_thousands_and_at_most_999_seconds() {
        // The first game counts from the stage's start, not from the launch before it.
        scene.load(1200, 640);
        // The level is inactive for 5 s, then runs 0.04 s before all reds die, which truncates to
        // SCORE: 0.
        scene.level.gameObject.SetActive(false);
        run("wait 5");
        scene.level.gameObject.SetActive(true);
        run("wait 0.02");
        kill_reds();
        Assert.Equal("SCORE: 0", scene.score_text.text);
        load();
        run("wait 1.8");
        throw_at(greens[0].position);
        run("wait 0.6");
        // Invulnerable reds outlast 1000 s of green throws; one hit adds 1000 and the seconds stop
        // at 999, giving 1999.
        foreach (Transform red in reds) red.GetComponent<redboy>().can_die_off();
        run("wait 1000");
        kill_reds();
        Assert.Equal("SCORE: 1999", scene.score_text.text);
    }
}
