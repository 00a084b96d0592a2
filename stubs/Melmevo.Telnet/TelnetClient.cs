// Stand-in for the maker's Melmevo.Telnet library, which cannot be had: a small Telnet client that the LabSat API stand-in sends through.
namespace Melmevo.Telnet
{
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using NLog;

    /// <summary>
    /// Sends one command line to a LabSat unit over Telnet (TCP port 23) and returns its reply line.
    /// </summary>
    public class TelnetClient
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string host;

        public TelnetClient(string host)
        {
            this.host = host;
        }

        public string Send(string commandLine)
        {
            using (var client = new TcpClient(this.host, 23))
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                Logger.Info("{0} < {1}", this.host, commandLine);
                writer.WriteLine(commandLine);
                string reply = reader.ReadLine();
                Logger.Info("{0} > {1}", this.host, reply);
                return reply;
            }
        }
    }
}
