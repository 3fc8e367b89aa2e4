/// <summary>
/// Game phases, one bit each, kept together in GameState.Current.
/// </summary>
[System.Flags]
public enum State
{
    None = 0,
    GameStart = 1,
    StageStart = 2,
    InPlay = 4,
    UserPaused = 8,
    InMenu = 16,
    StageOver = 32,
    GameOver = 64,
    Victory = 128,
    Defeat = 256,
    EndPhase = 512
}
