/// <summary>
/// Mouse buttons, clicks and wheel as a bit set, kept the way GameState keeps its phases.
/// </summary>
public static class MouseState
{
    public const MState AllWheel = MState.WheelUp | MState.WheelDown;
    public static MState Current;

    public static void Init()
    {
        Current = MState.None;
    }

    /// <summary>
    /// Removes the click, double and triple flags; holds and wheel stay.
    /// </summary>
    public static void ClearClicks()
    {
        Remove(MState.LClick | MState.RClick | MState.LDouble | MState.RDouble | MState.LTriple | MState.RTriple);
    }

    public static void Add(MState state)
    {
        Current |= state;
    }

    public static void Remove(MState state)
    {
        Current &= ~state;
    }

    /// <summary>
    /// All the given flags must be set.
    /// </summary>
    public static bool Includes(MState state)
    {
        return (Current & state) == state;
    }
}

[System.Flags]
public enum MState
{
    None = 0,
    LClick = 1,
    RClick = 2,
    LHold = 4,
    RHold = 8,
    LDouble = 16,
    RDouble = 32,
    LTriple = 64,
    RTriple = 128,
    WheelUp = 256,
    WheelDown = 512
}
