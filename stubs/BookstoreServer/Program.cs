// Starts the stand-in of the bookstore web service: dotnet run -- PORT [FILES_DIR]
using System;
using System.Threading;

namespace BookstoreServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: BookstoreServer PORT [FILES_DIR]");
                Environment.ExitCode = 2;
                return;
            }
            var server = new BookstoreService(port, args.Length > 1 ? args[1] : ".");
            server.Start();
            Console.WriteLine("Bookstore stand-in listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
