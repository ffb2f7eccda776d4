using System;

namespace Host
{
    /// <summary>
    /// Starts the game and reads the host's commands from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var session = Session.Start();
            string line;
            while ((line = Console.ReadLine()) != null && session.Execute(line))
            {
            }
        }
    }
}
