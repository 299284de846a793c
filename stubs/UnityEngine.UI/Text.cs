// Stand-in for the Unity engine's UI text component (UnityEngine.UI.Text). Plain version for running the game's scripts
// outside the engine: it keeps its text, nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
