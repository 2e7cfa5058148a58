// Stand-in for the Unity engine's UI (UnityEngine.UI), which can't be had here: a text only holds
// its string and font size; nothing is drawn.
namespace UnityEngine.UI {

    public class Text : Behaviour {
        public string text = "";
        public int fontSize = 14;
    }
}
