/// <summary>
/// A coffee machine (save point) is locked until found, then unlocked, and saved once the game
/// was saved at it.
/// </summary>
public enum CoffeeMachineState
{
    locked,
    unlocked,
    saved
}
