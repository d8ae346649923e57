/*
 * Drives the mobile app through a Sitzung wired to the stub server and checks sign-in. It covers
 * asking for the server address on first start, choosing an employee and password, and refusing a
 * missing choice, a wrong password or an unregistered device. It also builds every concrete Page
 * type. Assertions read the screen as text lines such as "Knopf: ..." or "Zeile: ..." and the
 * shown messages through Hinweise.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class AnmeldenTests
    {
        [Fact]
        public void Neuer_Benutzer_gibt_die_Serveradresse_ein_meldet_sich_an_und_wird_beim_naechsten_Start_wiedererkannt()
        {
            using var sitzung = new Sitzung(bAdresseGespeichert: false).Starten();
            Assert.Contains("Popup: ServerAdressePopupView", sitzung.Bildschirm);
            sitzung.Eingeben("Eingabe: ", sitzung.Server.Adresse);
            sitzung.Tippen("Knopf: Übernehmen");
            string sDatei = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelriNia.Mobile.ini");
            // The settings file written once the address is accepted must contain no NUL
            // characters.
            Assert.DoesNotContain('\0', File.ReadAllText(sDatei));

            sitzung.Tippen("Zeile: 1 - Anna Berger");
            sitzung.Eingeben("Eingabe: ", "1111");
            sitzung.Tippen("Knopf: Anmelden");

            Assert.Contains("Reiter: Restaurant *", sitzung.Bildschirm);
            Assert.Contains("Reiter: Terrasse", sitzung.Bildschirm);
            Assert.Contains("Kachel: Tisch 2 | 18:12 | 53,30 [#FFCDD2]", sitzung.Bildschirm);
            Assert.Contains("Kachel: Tisch 1 | 0,00 [#C8E6C9]", sitzung.Bildschirm);

            // Calling Starten again on the same session must land on the login page with the last
            // used employee row ending in " *" and show no message.
            sitzung.Starten();
            Assert.Contains("Titel: WelriNia - Anmeldung", sitzung.Bildschirm);
            Assert.Contains("Zeile: 1 - Anna Berger *", sitzung.Bildschirm);
            Assert.Empty(sitzung.Hinweise);

            // Eine unlesbare Einstellungsdatei gilt als leer: wieder nach der Serveradresse fragen.
            File.WriteAllText(sDatei, "kaputt");
            sitzung.Starten();
            Assert.Contains("Popup: ServerAdressePopupView", sitzung.Bildschirm);
            Assert.Empty(sitzung.Hinweise);
        }

        [Fact]
        public void Ohne_Mitarbeiter_mit_falschem_Passwort_oder_von_unbekanntem_Geraet_geht_es_nicht_weiter()
        {
            using var sitzung = new Sitzung().Starten();
            sitzung.Tippen("Knopf: Anmelden");
            Assert.Equal("Dialog: Anmeldung: Bitte einen Mitarbeiter auswählen.", sitzung.Hinweise.Single());

            sitzung.Tippen("Zeile: 2 - Max Huber");
            sitzung.Eingeben("Eingabe: ", "1111");
            sitzung.Tippen("Knopf: Anmelden");
            Assert.Contains("Das Passwort ist falsch.", sitzung.Hinweise.Last());
            Assert.Contains("Titel: WelriNia - Anmeldung", sitzung.Bildschirm);

            // Environment.SetEnvironmentVariable changes the whole process, so the next Starten
            // must report the unregistered device and list no employee rows.
            Environment.SetEnvironmentVariable("WELRINIA_GERAET", "unbekannt");
            sitzung.Starten();
            Assert.Contains("Das Gerät ist nicht registriert.", sitzung.Hinweise.Last());
            Assert.DoesNotContain("Zeile:", sitzung.Bildschirm);
        }

        [Fact]
        public void Jede_Seite_und_jedes_Popup_oeffnet_aus_seinem_XAML_mit_den_Ressourcen_der_App()
        {
            using var sitzung = new Sitzung().Anmelden();
            var seiten = typeof(App).Assembly.GetTypes().Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            // Pins the count of concrete Page types, so adding or removing a page or popup means
            // changing this 17.
            Assert.Equal(17, seiten.Count);
            foreach (var typ in seiten)
            {
                Page seite = null;
                sitzung.Ausfuehren(() =>
                {
                    var konstruktor = typ.GetConstructors().Single();
                    // Single requires exactly one public constructor per page. It is called inside
                    // Ausfuehren with "" for strings, default values for value types and null for
                    // everything else.
                    seite = (Page)konstruktor.Invoke(konstruktor.GetParameters()
                        .Select(p => p.ParameterType == typeof(string) ? "" : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                });
                // Checks every private instance field declared on the page type itself whose type
                // is a BindableObject; each must be non-null after construction.
                var felder = typ.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => typeof(BindableObject).IsAssignableFrom(f.FieldType));
                Assert.All(felder, f => Assert.NotNull(f.GetValue(seite)));
            }
            Assert.Empty(sitzung.Hinweise);
        }
    }
}
