/*
 * Checks the table plan after login: plans shown as tabs with coloured tiles, opening a table,
 * logging out, refusing a table booked by another employee, and the guest chooser for tables with
 * several guests.
 */
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class TischplanTests
    {
        [Fact]
        public void Tischplaene_als_Reiter_ein_Tisch_oeffnet_seinen_Bon_und_Abmelden_fuehrt_zur_Anmeldung()
        {
            using var sitzung = new Sitzung().Anmelden();
            sitzung.Tippen("Reiter: Terrasse");
            // A tile shows table name, open amount and colour; a tab shows only the tables of its
            // own plan.
            Assert.Contains("Kachel: Terrasse 11 | 0,00 [#C8E6C9]", sitzung.Bildschirm);
            Assert.DoesNotContain("Kachel: Tisch 1", sitzung.Bildschirm);

            sitzung.Tippen("Reiter: Restaurant");
            sitzung.Tisch("Tisch 1", 2);
            Assert.Contains("Titel: Tisch 1 - Gast 1", sitzung.Bildschirm);

            // Back returns to the plan, where the logout symbol is.
            sitzung.Zurueck();
            sitzung.Tippen("Symbol: logout_32.png");
            Assert.Contains("Titel: WelriNia - Anmeldung", sitzung.Bildschirm);
        }

        [Fact]
        public void Fremder_Tisch_wird_abgewiesen_ausser_alle_duerfen_bonieren_und_mehrere_Gaeste_fuehren_zur_Gastwahl()
        {
            using var sitzung = new Sitzung().Anmelden();
            sitzung.Tippen("Kachel: Tisch 4");
            // The table stays closed and the plan remains on screen.
            Assert.Contains("anderer Mitarbeiter gebucht", sitzung.Hinweise[0]);
            Assert.Contains("Titel: WelriNia", sitzung.Bildschirm);

            sitzung.Tippen("Kachel: Tisch 2");
            // The chooser lists each guest with its open amount.
            Assert.Contains("Zeile: Gast | 1 | Offener Betrag:  | 24,90", sitzung.Bildschirm);
            sitzung.Gast(2);
            Assert.Contains("Titel: Tisch 2 - Gast 2", sitzung.Bildschirm);
            Assert.Contains("Zeile: 1,0 | Rumpsteak | HG | 24,90 | 24,90 | medium", sitzung.Bildschirm);
            Assert.Contains("Symbol: 28,40", sitzung.Bildschirm);

            sitzung.Server.Daten.Einstellungen.BonierenAlleTische = true;
            // Anmelden restarts the app before logging in again, then opening Tisch 4 is allowed.
            sitzung.Anmelden();
            sitzung.Tippen("Kachel: Tisch 4");
            Assert.Contains("Titel: Tisch 4 - Gast 1", sitzung.Bildschirm);
        }
    }
}
