/*
 * Drives the payment screen of guest 2 at table 2 through Sitzung. It checks which payment-method
 * button is highlighted, that an invalidated login blocks payment without leaving the screen, and
 * what the printed bill contains. Gast2_Bezahlen takes a ready session, so a test can change
 * server settings before the app is logged in.
 */
using System.Linq;
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class BezahlenTests
    {
        /// <summary>
        /// Returns the same session so the caller can bind it with using; ends on the payment
        /// screen after tapping Rechnung.
        /// </summary>
        static Sitzung Gast2_Bezahlen(Sitzung sitzung)
        {
            sitzung.Anmelden().Tisch("Tisch 2").Gast(2);
            sitzung.Tippen("Knopf: Rechnung");
            return sitzung;
        }

        [Fact]
        public void Bezahlen_mit_Zahlart_Belegen_Ausserhaus_und_Rechnungsadresse()
        {
            using var sitzung = Gast2_Bezahlen(new Sitzung());
            // Cash starts out as the active payment method.
            Assert.Contains("Knopf: Bar (Button_Zahlart_Aktiv)", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: EC-Karte");
            // Tippen always taps the first line reading "Schalter: aus", so the second tap reaches
            // the next switch once the first is on; the printout later shows both Quittung and
            // Bewirtungsbeleg.
            sitzung.Tippen("Schalter: aus");
            sitzung.Tippen("Schalter: aus");
            sitzung.Tippen("Option: ( )");
            Assert.Contains("Option: ( )", sitzung.Bildschirm);
            sitzung.Eingeben("Eingabe: ", "Firma Beispiel GmbH, Hauptstr. 1");
            // Anmeldung_ungueltig empties the server's logins and returns the action that puts
            // them back.
            var wiederherstellen = sitzung.Anmeldung_ungueltig();
            sitzung.Tippen("Knopf: Bezahlen");
            Assert.Contains("Ungültige Anmeldung", sitzung.Hinweise.Single());
            Assert.Contains("Knopf: Bezahlen", sitzung.Bildschirm);
            // The payment screen is still open with the entered choices, so paying again after
            // restoring succeeds.
            wiederherstellen();
            sitzung.Tippen("Knopf: Bezahlen");

            Assert.Contains("Titel: WelriNia", sitzung.Bildschirm);
            // The Summe line is matched with its exact padding as printed.
            foreach (var zeile in new[] { "Tisch: Tisch 2   Gast 2", "1 x Rumpsteak", "Summe:                             28,40", "Zahlart: EC-Karte",
                                          "Quittung", "Bewirtungsbeleg", "Rechnungsadresse: Firma Beispiel GmbH, Hauptstr. 1", "Außer Haus" })
                Assert.Contains(zeile, sitzung.Drucker);
            Assert.DoesNotContain("Apfelschorle", sitzung.Bildschirm);
        }

        [Fact]
        public void Ohne_Zahlart_kein_Bon_und_Hotel_bucht_auf_das_gewaehlte_Zimmer()
        {
            using var sitzung = new Sitzung();
            // Set before Gast2_Bezahlen, so the receipt switch already shows "an".
            sitzung.Server.Daten.Einstellungen.DruckeQuittungStandardmaeßig = true;
            Gast2_Bezahlen(sitzung);
            Assert.Contains("Schalter: an", sitzung.Bildschirm);
            // Tapping the active Bar again deselects it, leaving no payment method.
            sitzung.Tippen("Knopf: Bar");
            Assert.Contains("Knopf: Bar (Button_Zahlart)", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Bezahlen");
            // Hinweise accumulate over the test, so indexes 0, 1 and 2 follow the order of the
            // alerts.
            Assert.Contains("Sie haben keine Zahlart ausgewählt", sitzung.Hinweise[0]);

            sitzung.Tippen("Knopf: Hotel");
            Assert.Contains("Knopf: Hotel (Button_Zahlart_Aktiv)", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Bezahlen");
            // Booking to a room without first tapping a guest line is refused, and the payment
            // screen stays.
            sitzung.Tippen("Knopf: Auf Zimmer buchen");
            Assert.Contains("Sie haben keinen Gast ausgewählt", sitzung.Hinweise[1]);
            Assert.Contains("Knopf: Bezahlen", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Bezahlen");
            sitzung.Tippen("Knopf: Abbrechen");
            Assert.Contains("Knopf: Bezahlen", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Bezahlen");
            sitzung.Tippen("Zeile: 205 | Weber, Klaus");
            var wiederherstellen = sitzung.Anmeldung_ungueltig();
            sitzung.Tippen("Knopf: Auf Zimmer buchen");
            Assert.Contains("Ungültige Anmeldung", sitzung.Hinweise[2]);
            Assert.Contains("Knopf: Bezahlen", sitzung.Bildschirm);
            wiederherstellen();

            sitzung.Tippen("Knopf: Bezahlen");
            sitzung.Tippen("Zeile: 205 | Weber, Klaus");
            sitzung.Tippen("Knopf: Auf Zimmer buchen");
            Assert.Contains("Titel: WelriNia", sitzung.Bildschirm);
            Assert.Contains("Zahlart: Hotel", sitzung.Drucker);
            Assert.Contains("Auf Zimmer 205 Weber, Klaus", sitzung.Drucker);
            Assert.Contains("Quittung", sitzung.Drucker);
            // Splitting on RECHNUNG and dropping the first part leaves one part per occurrence, so
            // the failed attempts printed no bill.
            Assert.Single(sitzung.Drucker.Split("RECHNUNG")[1..]);
        }
    }
}
