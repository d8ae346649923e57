/*
 * Cancels bill items with the delete button. An unprinted item goes without a reason; a printed
 * one needs a reason from a popup, cannot be cancelled beyond its quantity or cancelled twice, and
 * needs the employee's right. Each cancellation of a printed item adds a negative line carrying
 * the reason, and closing the table prints one STORNO line for each.
 */
using System.Linq;
using Xunit;

namespace WelriNia.Mobile.Tests
{
    public class StornoTests
    {
        [Fact]
        public void Eine_noch_nicht_gedruckte_Position_wird_ohne_Grund_storniert()
        {
            // Items booked on a new bill have not been printed yet.
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 1", 2);
            sitzung.Tippen("Reiter: Direkttasten");
            sitzung.Tippen("Knopf: Cola 0,33l");
            sitzung.Tippen("Knopf: Pils 0,5l");
            sitzung.Tippen("Knopf: Buchen");
            sitzung.Tippen("Reiter: Bon");

            // The row is selected first; the delete button then acts on it.
            sitzung.Tippen("Zeile: 1,0 | Cola");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.DoesNotContain("Cola", sitzung.Bildschirm);
            Assert.Contains("Symbol: 4,20", sitzung.Bildschirm);
            // No reason popup or alert appears for an unprinted item.
            Assert.Empty(sitzung.Hinweise);
        }

        [Fact]
        public void Gedruckte_Position_braucht_einen_Grund_und_wird_nicht_ueber_ihre_Menge_hinaus_storniert()
        {
            using var sitzung = new Sitzung().Anmelden().Tisch("Tisch 2").Gast(1);

            sitzung.Tippen("Zeile: 2,0 | Pils");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.Contains("Popup: StornogrundPopupView", sitzung.Bildschirm);
            sitzung.Tippen("Knopf: Übernehmen");
            // Confirming without a reason aborts with exactly this dialog.
            Assert.Equal("Dialog: Stornogrund: Kein Stornogrund ausgewählt. Aktion wird abgebrochen!", sitzung.Hinweise.Single());

            // Each pass cancels one of the two Pils with a reason, adding a -1,0 line.
            for (int i = 0; i < 2; i++)
            {
                sitzung.Tippen("Zeile: 2,0 | Pils");
                sitzung.Tippen("Knopf: [loeschen_32.png]");
                sitzung.Tippen("Zeile: Falsch boniert");
                sitzung.Tippen("Knopf: Übernehmen");
            }
            Assert.Equal(2, sitzung.Bildschirm.Split('\n').Count(z => z.Contains("Zeile: -1,0 | Pils 0,5l | 4,20 | -4,20 | Falsch boniert")));
            // 24,90 minus two Pils at 4,20 leaves 16,50.
            Assert.Contains("Symbol: 16,50", sitzung.Bildschirm);

            sitzung.Tippen("Zeile: 2,0 | Pils");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            // Both units are already cancelled, so a third attempt is refused.
            Assert.Contains("wurde bereits storniert", sitzung.Hinweise.Last());

            sitzung.Tippen("Zeile: -1,0 | Pils");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.Contains("Eine stornierte Position kann nicht erneut storniert werden", sitzung.Hinweise.Last());
            // Missing reason, already cancelled and cancel-again make three alerts.
            Assert.Equal(3, sitzung.Hinweise.Count);

            sitzung.Tippen("Knopf: Tisch schließen");
            Assert.Equal(2, sitzung.Drucker.Split('\n').Count(z => z.Contains("STORNO 1 x Pils 0,5l")));
        }

        [Fact]
        public void Ohne_Recht_wird_eine_gedruckte_Position_nicht_storniert()
        {
            // Max Huber lacks the right to cancel printed items.
            using var sitzung = new Sitzung().Anmelden("Max Huber", "2222").Tisch("Tisch 4");
            sitzung.Tippen("Zeile: 2,0 | Cola");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.Contains("nicht das Recht", sitzung.Hinweise.Single());
            Assert.Contains("Zeile: 2,0 | Cola", sitzung.Bildschirm);

            sitzung.Tippen("Zeile: 1,0 | Tomatensuppe");
            sitzung.Tippen("Knopf: [loeschen_32.png]");
            Assert.DoesNotContain("Tomatensuppe", sitzung.Bildschirm);
            // The Tomatensuppe row is removed without adding a second alert.
            Assert.Single(sitzung.Hinweise);
        }
    }
}
