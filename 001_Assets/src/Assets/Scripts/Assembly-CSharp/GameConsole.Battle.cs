public partial class GameConsole
{
    // the battle shows every stat change (not only health) while the debug console is on
    public static bool isDebugOn = false;
}
