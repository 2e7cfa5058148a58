/*
 * Stands in for a defeated red character: it plays the death sound, shows a random death_list_r
 * sprite and registers itself so that new_level destroys it.
 */
using UnityEngine;

public class redboy_corpse : MonoBehaviour {

	public Sprite[] death_list_r;

	// Этот код выполняется при появлении каждого трупа ежа.
	void Start () {
		sound_controller.instance.play_die();
	    SpriteRenderer sprite_renderer = GetComponent<SpriteRenderer>();
        int number = Random.Range(0, death_list_r.Length);
        sprite_renderer.sprite = death_list_r[number];
		level_controller.redboy_corpse.Add(gameObject);
	}
}
