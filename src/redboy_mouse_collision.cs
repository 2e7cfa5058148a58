/*
 * Passes mouse press and release on this collider to the redboy script found in Awake.
 */
using UnityEngine;

public class redboy_mouse_collision : MonoBehaviour {

    private redboy parent_script;

    void Awake() {
        parent_script = GetComponentInParent<redboy>();
    }

	void OnMouseDown () {
        parent_script.OnMouseDownTrigger();
    }

    void OnMouseUp() {
        parent_script.OnMouseUpTrigger();
    }
}
