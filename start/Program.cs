// The console start: it does the engine's part for the game's scripts (the scenes and the frame
// loop come next).
public static class Program
{
    public static void Main()
    {
    }
}
