using UnityEngine;

/// <summary>
/// Loads the levels: the current one again after the player dies, the next (the credits) after a
/// win, and the main menu.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>
{
    public GameObject Player;

    /// <summary>
    /// Seconds before the level reloads, so the death is seen.
    /// </summary>
    public float DeathDelay = 3f;

    /// <summary>
    /// Seconds before the next level loads, so the fanfare and fireworks are seen.
    /// </summary>
    public float WinDelay = 4f;

    private void Awake()
    {
        VerifySingleton(this, true);
    }

    public void KillPlayer()
    {
        Invoke("ReloadLevel", DeathDelay);
    }

    public void Win()
    {
        Invoke("NextLevel", WinDelay);
    }

    public void MainMenu()
    {
        Application.LoadLevel(0);
    }

    private void ReloadLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void NextLevel()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
