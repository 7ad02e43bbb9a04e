using UnityEngine;

/// <summary>
/// The pause button: stops game time while paused.
/// </summary>
public class SimpleActivatorMenu : MonoBehaviour
{
    public bool Pause;

    public void PauseGame()
    {
        Pause = !Pause;
        Time.timeScale = Pause ? 0 : 1;
    }
}
