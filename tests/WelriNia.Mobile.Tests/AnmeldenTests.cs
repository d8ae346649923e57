using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class AnmeldenTests
    {
        [Fact]
        public void Neuer_Benutzer_gibt_die_Serveradresse_ein_meldet_sich_an_und_sieht_die_Tischplaene()
        {
            using var sitzung = new Sitzung(bAdresseGespeichert: false).Starten();
            Assert.Contains("Popup: ServerAdressePopupView", sitzung.Bildschirm);
            sitzung.Eingeben("Eingabe: ", sitzung.Server.Adresse);
            sitzung.Tippen("Knopf: Übernehmen");

            sitzung.Tippen("Zeile: 1 - Anna Berger");
            sitzung.Eingeben("Eingabe: ", "1111");
            sitzung.Tippen("Knopf: Anmelden");

            Assert.Contains("Reiter: Restaurant *", sitzung.Bildschirm);
            Assert.Contains("Reiter: Terrasse", sitzung.Bildschirm);
            Assert.Contains("Kachel: Tisch 2 | 18:12 | 53,30 [#FFCDD2]", sitzung.Bildschirm);
            Assert.Contains("Kachel: Tisch 1 | 0,00 [#C8E6C9]", sitzung.Bildschirm);
            Assert.Empty(sitzung.Hinweise);
        }
    }
}
