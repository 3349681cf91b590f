/*
 * Checks for four arguments and hands them, parsed, to Pop3Retr.Process; with fewer it prints the
 * usage and exits.
 */
using System;

namespace pop3retr
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("Usage: pop3retr du_id pop3_id max_retr_count timeout_sec");
                return;
            }

            Pop3Retr retr = new Pop3Retr();
            // A malformed id or number throws here and is not caught.
            retr.Process(new Guid(args[0]), new Guid(args[1]), int.Parse(args[2]), int.Parse(args[3]));
        }
    }
}
