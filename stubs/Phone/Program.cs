// The phone stand-in's start: Phone [--data FOLDER] starts the app on the data kept in FOLDER
// (phone-data unless given), then reads commands, one a line, from standard input until quit
// or the end of the input, and prints the screen after each. JALBENEX_REST_URL points the app
// at the clinic's server (the stand-in on 127.0.0.1:5080 unless set).
using System;

namespace Phone
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = args.Length > 1 && args[0] == "--data" ? args[1] : "phone-data";
            try
            {
                var phone = Phone.Start(data);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Console.WriteLine("> " + line);
                    if (line.Trim().Length > 0 && !phone.Do(line))
                        return 0;
                }
                phone.Do("quit");
                return 0;
            }
            catch (Exception crash)
            {
                Console.WriteLine("[app crashed] " + crash);
                return 1;
            }
        }
    }
}
