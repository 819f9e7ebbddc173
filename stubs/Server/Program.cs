// Replacement of the partner platform's servers: one program on 127.0.0.1.
namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Console.WriteLine("server: nothing is served yet");
            return 0;
        }
    }
}
