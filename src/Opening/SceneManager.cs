namespace Opening
{
    /// <summary>
    /// Moves between the game's scenes by name.
    /// </summary>
    public class SceneManager
    {
        public static SceneManager inst { get; } = new SceneManager();

        public void Load(string scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        }
    }
}
