/*
 * Stands in for a defeated green character: it plays the death sound, shows a random death_list
 * sprite and registers itself so that new_level destroys it.
 */
using UnityEngine;

public class greenboy_corpse : MonoBehaviour {

    public Sprite[] death_list;

	// Этот код выполняется при появлении каждого трупа зайца.
	void Start () {
		sound_controller.instance.play_die();
	    SpriteRenderer sprite_renderer = GetComponent<SpriteRenderer>();
        int number = Random.Range(0, death_list.Length);
        sprite_renderer.sprite = death_list[number];
		level_controller.greenboy_corpse.Add(gameObject);
	}
}
