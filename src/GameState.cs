/*
 * Keeps the game's phase as a set of State flags in Current, with named masks grouping the start,
 * end, pause and non-play flags. Init builds those masks and must run before ShouldPause or
 * BeginPlay, which read them. Add, Remove and Set change Current, taking a caller argument they do
 * not use, and Includes and IncludesAny test it.
 */
using UnityEngine;

public static class GameState
{
    public static State Current = 0;
    public static State PauseStates;
    public static State StartStates;
    public static State EndStates;
    public static State NonPlayStates;
    public static bool Log = false;
    
    public static bool ShouldPause { get { return (Current & PauseStates) != 0; } }
    public static void Init() {
        PauseStates = State.GameStart | State.GameOver | State.StageStart |
            State.StageOver | State.UserPaused | State.InMenu;
        StartStates = State.GameStart | State.StageStart;
        EndStates = State.GameOver | State.StageOver | State.Victory | State.Defeat;
        NonPlayStates = StartStates | EndStates;
        // Replaces Current outright, so any flag set before Init is lost.
        Current = State.GameStart;
    }
    public static void BeginPlay(MonoBehaviour caller) {
        // Clears every start and end flag and EndPhase, then sets InPlay; other flags such as
        // UserPaused are left as they are.
        Remove(caller, NonPlayStates);
        Remove(caller, State.EndPhase);
        Add(caller, State.InPlay);
    }
    public static void Add(MonoBehaviour caller, State state) {
        Current |= state;
    }
    public static void Add(string caller, State state) {
        Current |= state;
    }
    public static void Remove(MonoBehaviour caller, State state) {
        Current &= ~state;
    }
    public static void Remove(string caller, State state) {
        Current &= ~state;
    }
    public static void Set(MonoBehaviour caller, State state) {
        Current = state;
    }
    public static void Set(string caller, State state) {
        Current = state;
    }
    public static bool Includes(State stateParam) {
        // Needs every requested bit: with only GameStart set, Includes(GameStart | StageStart) is
        // false but IncludesAny is true.
        return (Current & stateParam) == stateParam;
    }
    public static bool IncludesAny(State stateParam) {
        return (Current & stateParam) != State.None;
    }
    public static void Clear() {
        Current = State.None;
    }
}
