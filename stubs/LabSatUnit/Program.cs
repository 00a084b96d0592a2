// Stand-in for a LabSat unit: listens for Telnet on 127.0.0.1 port 23 and answers each line with a line that repeats it, until stopped.
namespace LabSatUnit
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public static class Program
    {
        public static void Main()
        {
            var listener = new TcpListener(IPAddress.Loopback, 23);
            listener.Start();
            Console.WriteLine("LabSat unit stand-in listening on 127.0.0.1:23; Ctrl+C stops it.");
            while (true)
            {
                using (var client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Console.WriteLine(line);
                        writer.WriteLine(line);
                    }
                }
            }
        }
    }
}
