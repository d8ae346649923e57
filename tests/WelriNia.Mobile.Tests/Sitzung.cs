using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WelriNia.Host;
using WelriNia.Mobile;
using WelriNia.Mobile.Funktionen;
using WelriNia.Mobile.Models.classKlassen;
using WelriNiaServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelriNia.Mobile.Tests
{
    // One run of the app from App through the host's runner, against the till server stand-in started
    // in-process on a free loopback port, with the settings file in a temporary folder.
    public sealed class Sitzung : IDisposable
    {
        /// <summary>
        /// Each session gets its own settings folder.
        /// </summary>
        readonly string _ordner = Directory.CreateTempSubdirectory("welrinia-").FullName;
        readonly StringWriter _drucker = new StringWriter();
        Runner _runner;

        public Sitzung(bool bAdresseGespeichert = true)
        {
            // Port 0 makes the system pick a free port. It is released again for the server's
            // HttpListener to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The server handles requests on several tasks at once, so the print writer must be
            // synchronized.
            Server = WelriNiaServer.Server.Start($"http://127.0.0.1:{port}/", TextWriter.Synchronized(_drucker));
            // On Linux, .NET takes LocalApplicationData from XDG_DATA_HOME, so the settings file
            // lands in the session folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _ordner);
            // This is the device id the tests treat as registered. A test that changes it is
            // undone by the next Sitzung.
            Environment.SetEnvironmentVariable("WELRINIA_GERAET", "358240051111110");
            if (bAdresseGespeichert)
                classMobileFunktionen.Save_Einstellungen(new classEinstellungen { Server_Adresse = Server.Adresse });
        }

        public Server Server { get; }
        public string Drucker => _drucker.ToString();
        public string Bildschirm => _runner.Screen;
        public System.Collections.Generic.List<string> Hinweise => _runner.Alerts;

        // Starts the app (again: as after closing it, with the settings file kept).
        public Sitzung Starten()
        {
            // Only one app runs at a time, and the settings file survives the restart.
            _runner?.Dispose();
            _runner = new Runner(() => new App());
            return this;
        }

        // Starts the app and logs in as the given employee; the table plan is then on screen.
        public Sitzung Anmelden(string sMitarbeiter = "Anna Berger", string sPasswort = "1111")
        {
            Starten();
            Tippen(sMitarbeiter);
            Eingeben("Eingabe: ", sPasswort);
            Tippen("Knopf: Anmelden");
            Assert.Contains("Titel: WelriNia", Bildschirm);
            return this;
        }

        // Opens a table from the plan; a new bill asks for the number of guests first.
        public Sitzung Tisch(string sTisch, int iGaeste = 0)
        {
            Tippen("Kachel: " + sTisch + " |");
            if (iGaeste > 0)
            {
                Eingeben("Eingabe: ", iGaeste.ToString());
                Tippen("Knopf: Übernehmen");
            }
            return this;
        }

        // Chooses the guest in the popup of a table with several guests.
        public Sitzung Gast(int iGast)
        {
            Tippen("Zeile: Gast | " + iGast);
            Tippen("Knopf: Übernehmen");
            return this;
        }

        int Zeile(string sTeil, int iWelche)
        {
            // The first four characters of each screen line are skipped when matching.
            var treffer = _runner.Lines.Select((l, i) => (l, i)).Where(z => z.l.Substring(4).Contains(sTeil)).ToList();
            Assert.True(treffer.Count >= iWelche, $"Keine {iWelche}. Zeile mit \"{sTeil}\" in:\n{Bildschirm}\n{string.Join("\n", Hinweise)}");
            // Runner commands take the line index plus one.
            return treffer[iWelche - 1].i + 1;
        }

        public bool Zeigt(string sTeil) => _runner.Lines.Any(l => l.Contains(sTeil));

        public string Tippen(string sTeil, int iWelche = 1) => _runner.Execute($"tap {Zeile(sTeil, iWelche)}");

        public string Eingeben(string sTeil, string sText, int iWelche = 1) => _runner.Execute($"type {Zeile(sTeil, iWelche)} {sText}");

        public string Zurueck() => _runner.Execute("back");

        public void Ausfuehren(Action aktion) => _runner.Run(aktion);

        // Der Server vergisst die Anmeldungen (wie nach einer Anmeldung auf einem anderen Gerät); das Ergebnis stellt sie wieder her.
        public Action Anmeldung_ungueltig()
        {
            // The copy is taken before Clear, or there would be nothing to restore. Restoring
            // writes back by employee id.
            var gueltig = Server.Daten.Anmeldungen.ToList();
            Server.Daten.Anmeldungen.Clear();
            return () => gueltig.ForEach(a => Server.Daten.Anmeldungen[a.Key] = a.Value);
        }

        public void Dispose()
        {
            if (_runner != null)
            {
                // Any error the runner recorded fails the test here.
                Assert.Empty(_runner.Errors);
                _runner.Dispose();
            }
            Server.Dispose();
        }
    }
}
