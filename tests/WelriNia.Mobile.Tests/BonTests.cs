/*
 * Checks the bill screen of an open table: switching guest, printing the next course, closing a
 * table with a kitchen ticket, and closing as settlement when the server setting
 * TischSchließenIstGleichAbrechnen is on. Printer checks read the server's printer text, which
 * stays an empty string until something is printed.
 */
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class BonTests
    {
        [Fact]
        public void Gast_wechseln_zeigt_den_Bon_des_anderen_Gastes()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 2").Gast(1);

            sitzung.Tippen("Symbol: Gast wechseln");
            // The guest is chosen by typing its number into the popup's input line.
            sitzung.Eingeben("Eingabe: ", "2");
            sitzung.Tippen("Knopf: Übernehmen");
            Assert.Contains("Titel: Tisch 2 - Gast 2", sitzung.Bildschirm);
            Assert.Contains("Zeile: 1,0 | Apfelschorle 0,4l", sitzung.Bildschirm);
            Assert.DoesNotContain("Pils", sitzung.Bildschirm);
            // The total symbol shows guest 2's own amount, not guest 1's.
            Assert.Contains("Symbol: 28,40", sitzung.Bildschirm);
        }

        [Fact]
        public void Naechster_Gang_wird_fuer_den_Tisch_gedruckt()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 2").Gast(1);

            sitzung.Tippen("Symbol: Nächster Gang");
            // Confirming without choosing a course prints nothing at all.
            sitzung.Tippen("Knopf: Übernehmen");
            Assert.Equal("", sitzung.Drucker);

            sitzung.Tippen("Symbol: Nächster Gang");
            sitzung.Tippen("Zeile: Hauptgang");
            sitzung.Tippen("Knopf: Übernehmen");
            Assert.Contains("NÄCHSTER GANG", sitzung.Drucker);
            Assert.Contains("Bitte jetzt zubereiten: Hauptgang (HG)", sitzung.Drucker);
            // The ticket lists items per guest; the screen stays on guest 1's bill afterwards.
            Assert.Contains("Gast 1: 1 x Wiener Schnitzel", sitzung.Drucker);
            Assert.Contains("Titel: Tisch 2 - Gast 1", sitzung.Bildschirm);
        }

        [Fact]
        public void Tisch_schliessen_druckt_den_Kuechenbeleg_und_fuehrt_zum_Tischplan()
        {
            // Tisch 1 has no bill yet, so the guest count is asked first.
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 2);
            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Cola 0,33l");
            sitzung.Tippen("Knopf: Buchen");

            // Closing prints a kitchen ticket for the new item but no bill, and returns to the
            // plan.
            sitzung.Tippen("Symbol: tisch_schliessen.png");
            Assert.Contains("Titel: WelriNia", sitzung.Bildschirm);
            Assert.Contains("KÜCHENBELEG", sitzung.Drucker);
            Assert.Contains("1 x Cola 0,33l", sitzung.Drucker);
            Assert.DoesNotContain("RECHNUNG", sitzung.Drucker);

            // No guest count is passed, since the bill now exists.
            sitzung.Tisch("Tisch 1");
            Assert.Contains("Knopf: Rechnung", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Tisch schließen");
            // Closing a second time with nothing new booked prints no further kitchen ticket.
            Assert.Single(sitzung.Drucker.Split("KÜCHENBELEG")[1..]);
        }

        [Fact]
        public void Tisch_schliessen_rechnet_ab_wenn_die_Einstellung_es_will()
        {
            using var sitzung = new Sitzung();
            sitzung.Server.Daten.Einstellungen.TischSchließenIstGleichAbrechnen = true;
            sitzung.Anmelden().Tisch("Tisch 2").Gast(2);
            // With this setting the bill offers no separate Rechnung button.
            Assert.DoesNotContain("Knopf: Rechnung", sitzung.Bildschirm);

            // Closing leads straight to payment for the current guest.
            sitzung.Tippen("Knopf: Tisch schließen");
            Assert.Contains("Titel: Tisch 2 - Gast 2", sitzung.Bildschirm);
            Assert.Contains("Knopf: Bezahlen", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Bezahlen");

            Assert.Contains("Titel: WelriNia", sitzung.Bildschirm);
            // After guest 2 has paid, the tile still shows 24,90 with a colour differing from the
            // empty tile's colour in the plan tests.
            Assert.Contains("| 24,90 [#FFCDD2]", sitzung.Bildschirm);
            Assert.Contains("RECHNUNG", sitzung.Drucker);
            Assert.DoesNotContain("KÜCHENBELEG", sitzung.Drucker);
        }
    }
}
