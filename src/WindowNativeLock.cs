/// <summary>
/// Locks the player window's size through the operating system after the system window changes it
/// (SystemWindow_Menu, windowed mode).
/// </summary>
public static class WindowNativeLock
{
    /// <summary>
    /// The game locks its OS window here where there is one. Under the engine stand-in there is no OS
    /// window (Screen only keeps the size it was given), so there is nothing to lock and this does
    /// nothing.
    /// </summary>
    public static void Lock()
    {
    }
}
