/*
 * Plays the game's sound effects through one globally reachable instance set in Awake, so callers
 * need that instance before they call it. Each one-shot play method adds a fresh AudioSource to
 * this object and queues it with an expiry at the end of its clip, and Update destroys sources
 * whose time has passed. Update also plays footsteps on a fixed interval while any greenboy walks.
 * While laugh is set, it plays random laugh clips separated by random pauses.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class sound_controller : MonoBehaviour 
{
    public static sound_controller instance;

    public AudioClip audio_catch;
    public AudioClip audio_catch_red_additional;
    public AudioClip[] audio_die;
    public AudioClip[] audio_laugh;
    public AudioClip audio_snowball_down;
    public AudioClip audio_snowball_throw_low;
    public AudioClip audio_snowball_throw_power;
    public AudioClip audio_start_new_level;
    public AudioClip audio_step;
    public AudioClip audio_win;
    AudioSource audiosource_walk;
    float time_last_step;
    float time_between_steps = 0.45f;

    public bool laugh;
    AudioSource audiosource_laugh;
    /// <summary>
    /// Realtime at which the next laugh may start; it begins at 0, so the first laugh plays as soon
    /// as laugh is set.
    /// </summary>
    float time_laugh;

    /// <summary>
    /// Pairs a one-shot AudioSource with the realtime after which Update destroys it.
    /// </summary>
    class Container
    {
        public AudioSource audio_source;
        public float time_to_die;

        public Container(AudioSource audio_source, float time_to_die)
        {
            this.audio_source = audio_source;
            this.time_to_die = time_to_die;
        }
    }
    List<Container> audio_list = new List<Container>();

    void Awake()
    {
        instance = this;
        // Two long-lived sources: the step source keeps audio_step for every footstep, and the
        // laugh source gets a new clip for each laugh; neither goes into audio_list.
        audiosource_walk = gameObject.AddComponent<AudioSource>();
        audiosource_walk.clip = audio_step;
        audiosource_laugh = gameObject.AddComponent<AudioSource>();
    }

    public void play_catch()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_catch;
        audio_source.Play();
        // Expiry uses realtime, so cleanup does not depend on Time.timeScale.
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_catch_red_additional()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_catch_red_additional;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_die()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        // Random.Range with ints excludes the upper bound, so r is a valid index into a non-empty
        // array.
        int r = UnityEngine.Random.Range(0, audio_die.Length);
        audio_source.clip = audio_die[r];
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_laugh()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        int r = UnityEngine.Random.Range(0, audio_laugh.Length);
        audio_source.clip = audio_laugh[r];
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_snowball_down()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_snowball_down;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_snowball_throw_low()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_snowball_throw_low;
        // Only the low throw is turned down; the other sources keep the volume they were created
        // with.
        audio_source.volume = 0.45f;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_snowball_throw_power()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_snowball_throw_power;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_start_new_level()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_start_new_level;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    public void play_win()
    {
        AudioSource audio_source = gameObject.AddComponent<AudioSource>();
        audio_source.clip = audio_win;
        audio_source.Play();
        audio_list.Add(new Container(audio_source, Time.realtimeSinceStartup + audio_source.clip.length));
    }
    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < audio_list.Count; i++)
        {
            if (Time.realtimeSinceStartup > audio_list[i].time_to_die)
            {
                // Destroy removes only the AudioSource component, not this game object, which
                // holds all the sources.
                Destroy(audio_list[i].audio_source);
                audio_list.RemoveAt(i);
            }
        }

        bool can_walk = false;
        foreach (var item in level_controller.greenboy)
        {
            if (item.gameObject.GetComponent<greenboy>().is_walking())
            {
                can_walk = true;
                break;
            }
        }
        // Example: while a greenboy walks, steps play at most every 0.45 s, and they stop as soon
        // as none is walking.
        if(can_walk && Time.realtimeSinceStartup > time_last_step + time_between_steps)
        {
            audiosource_walk.Play();
            time_last_step = Time.realtimeSinceStartup;
        }

        if(laugh && Time.realtimeSinceStartup > time_laugh)
        {
            int r = UnityEngine.Random.Range(0, audio_laugh.Length);
            audiosource_laugh.clip = audio_laugh[r];
            audiosource_laugh.Play();
            // The next laugh starts after this clip ends plus a random pause of 0.1 to 2.5 s, so
            // laughs never overlap on this source.
            time_laugh = Time.realtimeSinceStartup + audio_laugh[r].length + UnityEngine.Random.Range(0.1f, 2.5f);
        }
    }
}
