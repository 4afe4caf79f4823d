/// <summary>
/// Five phases: OnAwake, OnEnabled, OnStart, OnClicked and Instant, numbered 0 to 4.
/// </summary>
public enum EEventPhase
{
    OnAwake,
    OnEnabled,
    OnStart,
    OnClicked,
    Instant,
}
