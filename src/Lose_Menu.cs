/// <summary>
/// Empty subclass of MenuBase that adds nothing to the base menu behaviour.
/// </summary>
public class Lose_Menu : MenuBase
{
}
