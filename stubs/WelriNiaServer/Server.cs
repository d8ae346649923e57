// Stand-in for the WelriNia till server (which cannot be had here): the HTTP side.
// Every call is POST <Adresse>/funktionen/<Name> with the form field "Parameter" (JSON of Parameter_<Name>);
// the reply is the JSON of the matching Answer_... . Requests run concurrently, the state is guarded by a lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriNiaServer
{
    public partial class Server : IDisposable
    {
        readonly HttpListener oListener = new HttpListener();
        readonly TextWriter oDrucker;
        readonly string sBasisPfad;
        readonly Dictionary<string, Func<string, object>> List_Funktionen = new Dictionary<string, Func<string, object>>();

        public string Adresse { get; }
        public Daten Daten { get; }

        public static Server Start(string prefix, TextWriter drucker = null)
        {
            Pruefe_Loopback(prefix);
            Daten daten = Daten.Laden(Path.Combine(AppContext.BaseDirectory, "Daten.json"));
            return new Server(prefix, daten, drucker ?? Console.Out);
        }

        /// <summary>Nur Adressen des eigenen Rechners (127.x.x.x, ::1, localhost) sind erlaubt.</summary>
        public static void Pruefe_Loopback(string prefix)
        {
            if (!Uri.TryCreate(prefix, UriKind.Absolute, out Uri uri) || uri.Scheme != "http" || !prefix.EndsWith("/"))
                throw new ArgumentException("Ungültige Adresse '" + prefix + "'. Erwartet z. B. http://127.0.0.1:5080/");
            bool bLoopback = uri.Host == "localhost" || (IPAddress.TryParse(uri.Host, out IPAddress ip) && IPAddress.IsLoopback(ip));
            if (!bLoopback)
                throw new ArgumentException("Die Adresse '" + prefix + "' ist keine Loopback-Adresse. Erlaubt sind nur 127.0.0.1, ::1 oder localhost.");
        }

        Server(string prefix, Daten daten, TextWriter drucker)
        {
            Daten = daten;
            oDrucker = drucker;
            Adresse = prefix.TrimEnd('/');
            sBasisPfad = new Uri(prefix).AbsolutePath.TrimEnd('/');
            Registrieren();
            oListener.Prefixes.Add(prefix);
            oListener.Start();
            Task.Run(Annehmen);
        }

        public void Dispose()
        {
            if (oListener.IsListening)
                oListener.Stop();
            oListener.Close();
        }

        async Task Annehmen()
        {
            while (oListener.IsListening)
            {
                HttpListenerContext oKontext;
                try
                {
                    oKontext = await oListener.GetContextAsync();
                }
                catch (Exception) when (!oListener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                _ = Task.Run(() => Bearbeiten(oKontext));
            }
        }

        void Bearbeiten(HttpListenerContext oKontext)
        {
            try
            {
                string sPfad = oKontext.Request.Url.AbsolutePath;
                string sPraefix = sBasisPfad + "/funktionen/";
                string sName = sPfad.StartsWith(sPraefix) ? sPfad.Substring(sPraefix.Length) : null;

                if (sName == null || !List_Funktionen.TryGetValue(sName, out Func<string, object> oFunktion))
                {
                    Antworten(oKontext, 404, "text/plain", "Unbekannte Funktion: " + sPfad);
                    return;
                }
                if (oKontext.Request.HttpMethod != "POST")
                {
                    Antworten(oKontext, 405, "text/plain", "Nur POST ist erlaubt.");
                    return;
                }

                string sInhalt;
                using (StreamReader oLeser = new StreamReader(oKontext.Request.InputStream, Encoding.UTF8))
                    sInhalt = oLeser.ReadToEnd();
                string sParameter = System.Web.HttpUtility.ParseQueryString(sInhalt)["Parameter"];

                object oAntwort;
                lock (Daten)
                    oAntwort = oFunktion(sParameter);

                Antworten(oKontext, 200, "application/json; charset=utf-8", JsonConvert.SerializeObject(oAntwort));
            }
            catch (Exception ex)
            {
                try
                {
                    Antworten(oKontext, 500, "text/plain", "Interner Fehler: " + ex.Message);
                }
                catch (Exception)
                {
                    oKontext.Response.Abort(); // Die Gegenseite ist schon weg.
                }
            }
        }

        static void Antworten(HttpListenerContext oKontext, int iStatus, string sTyp, string sText)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(sText);
            oKontext.Response.StatusCode = iStatus;
            oKontext.Response.ContentType = sTyp;
            oKontext.Response.ContentLength64 = bytes.Length;
            oKontext.Response.OutputStream.Write(bytes, 0, bytes.Length);
            oKontext.Response.Close();
        }

        /// <summary>
        /// Meldet eine Funktion an. Mit bAnmeldung müssen Mitarbeiter_Id und Token des Parameters zur letzten
        /// Anmeldung des Mitarbeiters passen; die Funktion bekommt dann den angemeldeten Mitarbeiter.
        /// </summary>
        void Anmelden<P, A>(string sName, bool bAnmeldung, Func<P, Mitarbeiter, A> oFunktion) where A : new()
        {
            List_Funktionen[sName] = sParameter =>
            {
                JObject oJson;
                try
                {
                    // Zahlen als decimal lesen (Preise, Mengen), damit nichts über double gerundet wird.
                    using (JsonTextReader oLeser = new JsonTextReader(new StringReader(sParameter ?? "")) { FloatParseHandling = FloatParseHandling.Decimal })
                        oJson = JObject.Load(oLeser);
                }
                catch (JsonException)
                {
                    return Fehler<A>("Die Anfrage enthält keinen gültigen Parameter.");
                }

                Mitarbeiter oMitarbeiter = null;
                if (bAnmeldung)
                {
                    Guid gMitarbeiter = oJson.Value<string>("Mitarbeiter_Id") is string s1 && Guid.TryParse(s1, out Guid g1) ? g1 : Guid.Empty;
                    Guid gToken = oJson.Value<string>("Token") is string s2 && Guid.TryParse(s2, out Guid g2) ? g2 : Guid.Empty;
                    oMitarbeiter = Daten.Finde_Mitarbeiter(gMitarbeiter);
                    if (oMitarbeiter == null || gToken == Guid.Empty || !Daten.Anmeldungen.TryGetValue(gMitarbeiter, out Guid gGueltig) || gGueltig != gToken)
                        return Fehler<A>("Ungültige Anmeldung. Bitte neu anmelden.");
                }

                P oParameter;
                try
                {
                    oParameter = oJson.ToObject<P>();
                }
                catch (JsonException ex)
                {
                    return Fehler<A>("Der Parameter ist ungültig: " + ex.Message);
                }
                return oFunktion(oParameter, oMitarbeiter);
            };
        }

        static A Fehler<A>(string sMeldung) where A : new()
        {
            A oAntwort = new A();
            typeof(A).GetProperty("Status").SetValue(oAntwort, "fehler");
            typeof(A).GetProperty("Meldung").SetValue(oAntwort, sMeldung);
            return oAntwort;
        }
    }
}
