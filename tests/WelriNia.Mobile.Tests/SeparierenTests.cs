/*
 * Splits part of guest 1's bill at table 2 into a partial bill: amounts are moved into the split
 * part, the bill dialog is cancelled once, then the part is paid. It checks that only the moved
 * part is printed as a Teilrechnung and the rest stays open on the guest's bill.
 */
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class SeparierenTests
    {
        [Fact]
        public void Separieren_bezahlt_den_verschobenen_Teil_und_der_Rest_bleibt_offen()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 2").Gast(1);
            sitzung.Tippen("Symbol: Tisch separieren");
            Assert.Contains("Titel: Tisch 2 separieren", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Rechnung");
            // With nothing moved, Rechnung leaves the split screen in place.
            Assert.Contains("Titel: Tisch 2 separieren", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: 2,0");
            sitzung.Tippen("Knopf: 1,0", 2);
            // Appending a newline makes "4,20" match as the end of a screen line even when it is
            // the last line.
            Assert.Contains("Text: 4,20\n", sitzung.Bildschirm + "\n");
            // 4,20 stays and 20,70 is moved, together the guest's 24,90.
            Assert.Contains("Text: 20,70", sitzung.Bildschirm);
            // Tapping the second article button twice leaves both totals unchanged.
            sitzung.Tippen("Knopf: 1 (Button_Artikel)", 2);
            Assert.Contains("Text: 20,70", sitzung.Bildschirm);
            Assert.Contains("Text: 4,20", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: 1,0", 2);

            sitzung.Tippen("Knopf: Rechnung");
            Assert.Contains("Symbol: 20,70", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Abbrechen");
            // Cancelling the bill dialog returns the moved amounts, so the split part is 0,00 and
            // the moves are repeated.
            Assert.Contains("Text: 0,00", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: 2,0");
            sitzung.Tippen("Knopf: 1,0", 2);
            sitzung.Tippen("Knopf: Rechnung");
            Assert.Contains("Symbol: 20,70", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Bezahlen");
            Assert.Contains("Titel: Tisch 2 separieren", sitzung.Bildschirm);
            // Only the unmoved Pils remains on the split screen.
            Assert.Contains("Zeile: 1,0 | Pils 0,5l | 4,20 | 0", sitzung.Bildschirm);
            Assert.DoesNotContain("Schnitzel", sitzung.Bildschirm);
            Assert.Contains("Teilrechnung", sitzung.Drucker);
            Assert.Contains("Summe:                             20,70", sitzung.Drucker);

            sitzung.Tippen("Knopf: Abbrechen");
            Assert.Contains("Titel: Tisch 2 - Gast 1", sitzung.Bildschirm);
            // Leaving the split screen shows the remaining 4,20 as still open for guest 1.
            Assert.Contains("Symbol: 4,20", sitzung.Bildschirm);
        }
    }
}
