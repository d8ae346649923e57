// Stand-in for the WelriNia till server (which cannot be had here): its printers. Each print job
// (kitchen slip, next-course call, invoice) is written as plain text, composed from the state, to the
// server's TextWriter (Console.Out unless the starter gives another).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelriNia.MobileInterfaces;

namespace WelriNiaServer
{
    public partial class Server
    {
        const int iBreite = 40;

        static string Menge_Text(decimal dMenge) => Math.Abs(dMenge).ToString("0.##", De);

        static string Betrag_Text(decimal dBetrag) => dBetrag.ToString("F2", De);

        static string Mitarbeiter_Name(Mitarbeiter oMitarbeiter, bool bVorname, bool bNachname)
        {
            string sName = ((bVorname ? oMitarbeiter.Vorname : "") + " " + (bNachname ? oMitarbeiter.Name : "")).Trim();
            return sName != "" ? sName : "Nr. " + oMitarbeiter.Nummer;
        }

        StringBuilder Kopf(string sArt, string sDrucker, Tisch oTisch, string sGast, string sMitarbeiter, Guid gJob)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(new string('=', iBreite));
            sb.AppendLine(sArt);
            sb.AppendLine("Drucker: " + sDrucker);
            sb.AppendLine("Tisch: " + oTisch.Name + (sGast != null ? "   " + sGast : ""));
            sb.AppendLine("Mitarbeiter: " + sMitarbeiter);
            sb.AppendLine("Zeit: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
            sb.AppendLine("Job: " + gJob);
            sb.AppendLine(new string('-', iBreite));
            return sb;
        }

        void Ausgeben(StringBuilder sb)
        {
            sb.AppendLine(new string('=', iBreite));
            lock (oDrucker)
            {
                oDrucker.Write(sb.ToString());
                oDrucker.Flush();
            }
        }

        static string Position_Text(Verkauf v, decimal dMenge, string sGang)
        {
            return (dMenge < 0 ? "STORNO " : "") + Menge_Text(dMenge) + " x " + v.Bezeichnung + (sGang != "" ? " [" + sGang + "]" : "");
        }

        Guid Drucke_Kuechenbeleg(Tisch oTisch, Mitarbeiter oMitarbeiter, List<Verkauf> List_Positionen)
        {
            Guid gJob = Guid.NewGuid();
            EinstellungenDTO e = Daten.Einstellungen;
            StringBuilder sb = Kopf("KÜCHENBELEG", e.KuechenBonDrucker, oTisch, null,
                Mitarbeiter_Name(oMitarbeiter, e.DruckeMitarbeiterVornameKueche, e.DruckeMitarbeiterNachnameKueche), gJob);

            foreach (IGrouping<int, Verkauf> oGast in List_Positionen.GroupBy(v => v.Gast).OrderBy(g => g.Key))
            {
                sb.AppendLine("Gast " + oGast.Key);
                foreach (Verkauf v in oGast)
                {
                    sb.AppendLine("  " + Position_Text(v, v.Menge, Gang_Kuerzel(v.Gang_Id)));
                    if (v.Bemerkungen != "")
                        sb.AppendLine("      " + v.Bemerkungen);
                }
            }
            Ausgeben(sb);
            return gJob;
        }

        Guid Drucke_NaechsterGang(Tisch oTisch, Mitarbeiter oMitarbeiter, GangDTO oGang, int iGast)
        {
            Guid gJob = Guid.NewGuid();
            EinstellungenDTO e = Daten.Einstellungen;
            StringBuilder sb = Kopf("NÄCHSTER GANG", e.KuechenBonDrucker, oTisch, "Gast " + iGast,
                Mitarbeiter_Name(oMitarbeiter, e.DruckeMitarbeiterVornameKueche, e.DruckeMitarbeiterNachnameKueche), gJob);

            sb.AppendLine("Bitte jetzt zubereiten: " + oGang.Name + " (" + oGang.Kuerzel + ")");
            List<Verkauf> List_Gang = Daten.Offene_Positionen(oTisch.Id).Where(v => v.Gang_Id == oGang.Id && !v.Ist_Storno && Restmenge(v) > 0).ToList();
            foreach (Verkauf v in List_Gang.OrderBy(v => v.Gast))
            {
                sb.AppendLine("  Gast " + v.Gast + ": " + Menge_Text(Restmenge(v)) + " x " + v.Bezeichnung);
                if (v.Bemerkungen != "")
                    sb.AppendLine("      " + v.Bemerkungen);
            }
            if (List_Gang.Count == 0)
                sb.AppendLine("  (keine offenen Positionen in diesem Gang)");
            Ausgeben(sb);
            return gJob;
        }

        Guid Drucke_Rechnung(Tisch oTisch, Mitarbeiter oMitarbeiter, Parameter_Create_Bon p, ZahlartDTO oZahlart,
            bool bTeilrechnung, List<(Verkauf oPosition, decimal dMenge)> List_Zeilen)
        {
            Guid gJob = Guid.NewGuid();
            EinstellungenDTO e = Daten.Einstellungen;
            StringBuilder sb = Kopf("RECHNUNG", e.RechnungsDrucker, oTisch, bTeilrechnung ? "Teilrechnung" : "Gast " + p.Gast,
                Mitarbeiter_Name(oMitarbeiter, e.DruckeMitarbeiterVornameRechnung, e.DruckeMitarbeiterNachnameRechnung), gJob);

            decimal dSumme = 0m;
            foreach ((Verkauf v, decimal dMenge) in List_Zeilen)
            {
                string sLinks = "  " + Position_Text(v, dMenge, "") + " à " + Betrag_Text(v.Preis);
                string sRechts = Betrag_Text(dMenge * v.Preis);
                sb.AppendLine(sLinks + " " + sRechts.PadLeft(Math.Max(1, iBreite - sLinks.Length - 1)));
                if (v.Bemerkungen != "")
                    sb.AppendLine("      " + v.Bemerkungen);
                dSumme += dMenge * v.Preis;
            }
            sb.AppendLine(new string('-', iBreite));
            sb.AppendLine("Summe:" + Betrag_Text(dSumme).PadLeft(iBreite - 6));
            sb.AppendLine("Zahlart: " + oZahlart.Name);
            if (p.Quittung)
                sb.AppendLine("Quittung");
            if (p.Bewirtungsbeleg)
                sb.AppendLine("Bewirtungsbeleg");
            if (!string.IsNullOrWhiteSpace(p.Rechnungsadresse))
                sb.AppendLine("Rechnungsadresse: " + p.Rechnungsadresse.Trim());
            if (p.AusserhausRechnung)
                sb.AppendLine("Außer Haus");
            if (p.AufZimmerBuchen)
                sb.AppendLine("Auf Zimmer " + p.ZimmerGast.Zimmernummer + " " + p.ZimmerGast.Gastname);
            Ausgeben(sb);
            return gJob;
        }
    }
}
