// Stand-in for the WelriNia till server (which cannot be had here): the console start.
// Usage: WelriNiaServer http://127.0.0.1:5080/   (loopback addresses only); runs until Ctrl+C.
using System;
using System.Threading;

namespace WelriNiaServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Aufruf: WelriNiaServer <Adresse>, z. B. WelriNiaServer http://127.0.0.1:5080/");
                return 1;
            }

            Server oServer;
            try
            {
                oServer = Server.Start(args[0]);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }

            using (oServer)
            {
                Console.WriteLine("WelriNia-Server (Stand-in) hört auf " + oServer.Adresse + "/funktionen/ - Ende mit Strg+C.");
                ManualResetEvent oEnde = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; oEnde.Set(); };
                oEnde.WaitOne();
            }
            return 0;
        }
    }
}
