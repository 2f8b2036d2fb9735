// The start: does Unity's part and no more (see README).
public static class Program
{
    public static int Main(string[] args)
    {
        System.Console.WriteLine("The boot class InitPreload is left out of the build (see README).");
        return 0;
    }
}
