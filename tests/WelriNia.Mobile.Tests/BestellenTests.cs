/*
 * Runs ordering scenarios at a table through Sitzung: booking by direct keys and article groups,
 * lowering quantities, mandatory and free remarks, and price entry. Each test logs in and opens a
 * table with a guest count. It then taps buttons by their shown text and checks position lines,
 * the total shown as "Symbol: ...", the receipt on the Bon tab and, in one place, the stub
 * server's stored sales.
 */
using System.Globalization;
using System.Linq;
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class BestellenTests
    {
        [Fact]
        public void Bestellen_ueber_Direkttasten_und_Artikelgruppen_zeigt_Positionen_und_Summe()
        {
            // The guest count 3 given here is later checked on every stored sale of this table.
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 3);
            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Apfelstrudel");
            // Cancelling the popup that Apfelstrudel opens leaves the article as a line with
            // quantity 0.
            sitzung.Tippen("Knopf: Abbrechen");
            Assert.Contains("Zeile: 0 | Apfelstrudel", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Cola 0,33l");
            sitzung.Tippen("Knopf: Cola 0,33l");
            sitzung.Tippen("Knopf: Hauptgang");
            sitzung.Tippen("Knopf: Wiener Schnitzel");
            sitzung.Tippen("Knopf: Buchen");

            sitzung.Tippen("Reiter: Artikelgruppen");
            sitzung.Tippen("Knopf: Getränke");
            Assert.Contains("Titel: Getränke", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Pils 0,5l");
            sitzung.Tippen("Knopf: Button_Preis", 3);
            sitzung.Eingeben("Eingabe: ", "2");
            sitzung.Tippen("Knopf: Übernehmen");
            // The quantity button lowers a line by one. The Pils set to 2 in the popup drops to 1
            // with total 4,20, and the freshly tapped Cola drops from 1 to 0 with total 0,00.
            sitzung.Tippen("Knopf: 2 (Button_Artikel_Menge)");
            Assert.Contains("Zeile: 1 | Pils 0,5l | 4,20 | 4,20", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Cola 0,33l");
            sitzung.Tippen("Knopf: 1 (Button_Artikel_Menge)");
            Assert.Contains("Zeile: 0 | Cola 0,33l | 3,20 | 0,00", sitzung.Bildschirm);

            // While the login is invalid, Buchen must fail with the server's message and leave the
            // group page open. The returned delegate is invoked once that has been checked.
            var wiederherstellen = sitzung.Anmeldung_ungueltig();
            sitzung.Tippen("Knopf: Buchen");
            Assert.Contains("Ungültige Anmeldung", sitzung.Hinweise.Single());
            Assert.Contains("Titel: Getränke", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Abbrechen");
            // 22,90 is only what was booked before: two Cola at 3,20 and one Wiener Schnitzel at
            // 16,50. The unbooked Pils adds nothing.
            Assert.Contains("Symbol: 22,90", sitzung.Bildschirm);
            wiederherstellen();

            sitzung.Tippen("Knopf: Getränke");
            sitzung.Tippen("Knopf: Pils 0,5l");
            sitzung.Tippen("Knopf: Buchen");
            // 27,10 = 22,90 + one Pils at 4,20, and cancelling Tisch separieren must not change
            // it.
            Assert.Contains("Symbol: 27,10", sitzung.Bildschirm);
            sitzung.Tippen("Symbol: Tisch separieren");
            sitzung.Tippen("Knopf: Abbrechen");
            Assert.Contains("Symbol: 27,10", sitzung.Bildschirm);

            sitzung.Tippen("Reiter: Bon");
            // The two Cola taps stay two receipt lines of quantity 1,0 instead of one line of 2.
            Assert.Equal(2, sitzung.Bildschirm.Split('\n').Count(z => z.Contains("Zeile: 1,0 | Cola 0,33l | 3,20 | 3,20")));
            // The HG column appears on the Schnitzel, which was tapped after the Hauptgang key.
            Assert.Contains("Zeile: 1,0 | Wiener Schnitzel | HG | 16,50 | 16,50", sitzung.Bildschirm);
            Assert.Contains("Zeile: 1,0 | Pils 0,5l | 4,20 | 4,20", sitzung.Bildschirm);
            Assert.All(sitzung.Server.Daten.List_Verkauf.Where(v => v.Tisch_Id == sitzung.Server.Daten.Alle_Tische.Single(t => t.Name == "Tisch 1").Id),
                v => Assert.Equal(3, v.Gaeste));

            sitzung.Zurueck();
            Assert.Contains("Kachel: Tisch 1 | ", sitzung.Bildschirm);
            Assert.Contains("| 27,10 [#FFCDD2]", sitzung.Bildschirm);
            Assert.Single(sitzung.Hinweise);
        }

        [Fact]
        public void Minus_nimmt_eine_von_gleichen_Buchungen_weg_und_zeigt_verschiedene_zur_Auswahl()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 2);
            sitzung.Tippen("Reiter: Direkttasten");
            for (int i = 0; i < 3; i++)
                sitzung.Tippen("Knopf: Cola 0,33l");
            // Three equal Cola taps form one line, so the quantity button just lowers it from 3 to
            // 2.
            sitzung.Tippen("Knopf: 3 (Button_Artikel_Menge)");
            Assert.Contains("Zeile: 2 | Cola 0,33l", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Pils 0,5l");
            sitzung.Tippen("Knopf: Dessert");
            sitzung.Tippen("Knopf: Pils 0,5l");
            // The two Pils lines differ: the second follows the Dessert key and carries DS. So the
            // quantity button opens a popup to choose which booking to remove.
            sitzung.Tippen("Knopf: 2 (Button_Artikel_Menge)", 2);
            Assert.Contains("Popup: GebuchteArtikelPopupView", sitzung.Bildschirm);
            Assert.Contains("Zeile: 1 | Pils 0,5l | DS | 4,20", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.Contains("Knopf: [abbrechen_32.png]", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Übernehmen");
            Assert.Contains("Zeile: 1 | Pils 0,5l", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Buchen");
            sitzung.Tippen("Reiter: Bon");
            Assert.Equal(2, sitzung.Bildschirm.Split('\n').Count(z => z.Contains("Cola 0,33l")));
            Assert.Contains("Zeile: 1,0 | Pils 0,5l | DS | 4,20", sitzung.Bildschirm);
            // 10,60 = two Cola at 3,20 + the remaining DS Pils at 4,20; the other Pils was deleted
            // in the popup.
            Assert.Contains("Symbol: 10,60", sitzung.Bildschirm);

            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Cola 0,33l");
            // Tapping the price opens the popup. The 2 entered there is the quantity, which the
            // quantity button lowers to 1 before booking.
            sitzung.Tippen("Knopf: 3,20");
            sitzung.Eingeben("Eingabe: ", "2");
            sitzung.Tippen("Knopf: Übernehmen");
            sitzung.Tippen("Knopf: 2 (Button_Artikel_Menge)");
            Assert.Contains("Zeile: 1 | Cola 0,33l", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Buchen");
            sitzung.Tippen("Reiter: Bon");
            Assert.Equal(3, sitzung.Bildschirm.Split('\n').Count(z => z.Contains("Cola 0,33l")));
            // 13,80 = 10,60 + the third Cola at 3,20.
            Assert.Contains("Symbol: 13,80", sitzung.Bildschirm);
        }

        [Fact]
        public void Pflichtbemerkung_wird_abgefragt_und_die_freie_Bemerkung_eingegeben()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 2);
            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Rumpsteak");
            // Tapping Rumpsteak opens the remarks popup at once, and Abbrechen leaves a line with
            // quantity 0.
            Assert.Contains("Popup: BemerkungenPopupView", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Abbrechen");
            Assert.Contains("Zeile: 0 | Rumpsteak", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Rumpsteak");
            sitzung.Tippen("Zeile: blutig");
            Assert.Contains("Zeile: blutig [#D3D3D3]", sitzung.Bildschirm);
            sitzung.Tippen("Zeile: Freie Bemerkung");
            sitzung.Eingeben("Eingabe: ", "Pfeffersoße separat");
            sitzung.Tippen("Knopf: Übernehmen");
            Assert.Contains("Zeile: Pfeffersoße separat [#D3D3D3]", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Übernehmen");

            sitzung.Tippen("Knopf: Wiener Schnitzel");
            sitzung.Tippen("Knopf: [bemerkung_grau_32.png]", 3);
            sitzung.Tippen("Zeile: extra Soße | 1,50");
            sitzung.Tippen("Knopf: Übernehmen");

            sitzung.Tippen("Knopf: Buchen");
            sitzung.Tippen("Reiter: Bon");
            Assert.Contains("Zeile: 1,0 | Rumpsteak | 24,90 | 24,90 | blutig, Pfeffersoße separat", sitzung.Bildschirm);
            // 18,00 = the Schnitzel's 16,50 + 1,50 for the remark extra Soße; the total 42,90 =
            // 24,90 + 18,00.
            Assert.Contains("Zeile: 1,0 | Wiener Schnitzel | 18,00 | 18,00 | extra Soße", sitzung.Bildschirm);
            Assert.Contains("Symbol: 42,90", sitzung.Bildschirm);
        }

        [Fact]
        public void Preis_Popup_bei_Preis_null_und_bei_Tippen_auf_den_Preis_nimmt_Punkt_und_Komma()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 2);
            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Tagesgericht");
            // Tapping Tagesgericht opens the price popup, and "12.5" typed with a point must
            // become 12,50.
            Assert.Contains("Popup: ArtikelPreisPopupView", sitzung.Bildschirm);
            sitzung.Eingeben("Eingabe: ", "12.5", 2);
            sitzung.Tippen("Knopf: Übernehmen");

            sitzung.Tippen("Knopf: Pils 0,5l");
            // Under en-US the comma is the group separator, yet "3,9" must still be read as 3,90,
            // not 39. The first entry below is the quantity 2, the second the unit price.
            sitzung.Ausfuehren(() => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US"));
            sitzung.Tippen("Knopf: 4,20");
            sitzung.Eingeben("Eingabe: ", "2");
            sitzung.Eingeben("Eingabe: ", "3,9", 2);
            sitzung.Tippen("Knopf: Übernehmen");
            // Switching back to de-DE before the checks keeps the expected screen text in German
            // format.
            sitzung.Ausfuehren(() => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE"));
            Assert.Contains("Zeile: 2 | Pils 0,5l", sitzung.Bildschirm);

            sitzung.Tippen("Knopf: Buchen");
            sitzung.Tippen("Reiter: Bon");
            Assert.Contains("Zeile: 1,0 | Tagesgericht | 12,50 | 12,50", sitzung.Bildschirm);
            // 7,80 = 2 times 3,90, and the total 20,30 = 12,50 + 7,80.
            Assert.Contains("Zeile: 2,0 | Pils 0,5l | 3,90 | 7,80", sitzung.Bildschirm);
            Assert.Contains("Symbol: 20,30", sitzung.Bildschirm);
        }
    }
}
