// Stand-in for the WelriNia till server (which cannot be had here): the /funktionen/<Name> calls,
// every answer computed from the in-memory state (Daten).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using WelriNia.MobileInterfaces;

namespace WelriNiaServer
{
    public partial class Server
    {
        static readonly CultureInfo De = CultureInfo.GetCultureInfo("de-DE");

        void Registrieren()
        {
            Anmelden<Parameter_Check_Geraet, Answer_Check_Geraet>("Check_Geraet", false, Check_Geraet);
            Anmelden<Parameter_Get_Mitarbeiter, Answer_Get_Mitarbeiter>("Get_Mitarbeiter", false, Get_Mitarbeiter);
            Anmelden<Parameter_Check_Login, Answer_Check_Login>("Check_Login", false, Check_Login);
            Anmelden<Parameter_Get_Einstellungen, Answer_Get_Einstellungen>("Get_Einstellungen", true, Get_Einstellungen);
            Anmelden<Parameter_Get_Artikelgruppen, Answer_Get_Artikelgruppen>("Get_Artikelgruppen", true, Get_Artikelgruppen);
            Anmelden<Parameter_Get_Artikel, Answer_Get_Artikel>("Get_Artikel", true, Get_Artikel);
            Anmelden<Parameter_Get_Direkttasten, Answer_Get_Direkttasten>("Get_Direkttasten", true, Get_Direkttasten);
            Anmelden<Parameter_Get_Tischplaene, Answer_Get_Tischplaene>("Get_Tischplaene", true, Get_Tischplaene);
            Anmelden<Parameter_Get_Tische, Answer_Get_Tische>("Get_Tische", true, Get_Tische);
            Anmelden<Parameter_Get_Gaenge, Answer_Get_Gaenge>("Get_Gaenge", true, Get_Gaenge);
            Anmelden<Parameter_Get_Zahlarten, Answer_Get_Zahlarten>("Get_Zahlarten", true, Get_Zahlarten);
            Anmelden<Parameter_Get_Stornogruende, Answer_Get_Stornogruende>("Get_Stornogruende", true, Get_Stornogruende);
            Anmelden<Parameter_Get_Gaeste, Answer_Get_Gaeste>("Get_Gaeste", true, Get_Gaeste);
            Anmelden<Parameter_Set_Artikel, Answer_Set_Artikel>("Set_Artikel", true, Set_Artikel);
            Anmelden<Parameter_Get_Verkauf, Answer_Get_Verkauf>("Get_Verkauf", true, Get_Verkauf);
            Anmelden<Parameter_Get_Verkauf, Answer_Get_Verkauf>("Get_Verkauf_TischSeparieren", true, Get_Verkauf);
            Anmelden<Parameter_Check_Position_Bereits_Storniert, Answer_Check_Position_Bereits_Storniert>("Check_Position_Bereits_Storniert", true, Check_Position_Bereits_Storniert);
            Anmelden<Parameter_Delete_Verkauf, Answer_Delete_Verkauf>("Delete_Verkauf", true, Delete_Verkauf);
            Anmelden<Parameter_Print_Kuechenbeleg, Answer_Print_Kuechenbeleg>("Print_Kuechenbeleg", true, Print_Kuechenbeleg);
            Anmelden<Parameter_Print_NaechsterGang, Answer_Print_NaechsterGang>("Print_NaechsterGang", true, Print_NaechsterGang);
            Anmelden<Parameter_Create_Bon, Answer_Create_Bon>("Create_Bon", true, Create_Bon);
        }

        // ---------------------------------------------------------------- Gerät und Anmeldung

        Answer_Check_Geraet Check_Geraet(Parameter_Check_Geraet p, Mitarbeiter _)
        {
            Geraet oGeraet = Daten.List_Geraete.FirstOrDefault(g => g.IMEI == p.IMEI);
            if (oGeraet == null)
                return Fehler<Answer_Check_Geraet>("Das Gerät ist nicht registriert. (Geräte-ID: " + p.IMEI + ")");
            return new Answer_Check_Geraet { Status = "ok", Meldung = "", Kasse = oGeraet.Kasse_Id.ToString() };
        }

        Answer_Get_Mitarbeiter Get_Mitarbeiter(Parameter_Get_Mitarbeiter p, Mitarbeiter _)
        {
            if (!Daten.List_Kassen.Any(k => k.Id == p.Kasse_Id))
                return Fehler<Answer_Get_Mitarbeiter>("Die Kasse ist nicht bekannt.");
            return new Answer_Get_Mitarbeiter
            {
                Status = "ok",
                Meldung = "",
                List_Mitarbeiter = Daten.List_Mitarbeiter.OrderBy(m => m.Nummer).Select(m => new MitarbeiterDTO
                {
                    Id = m.Id, Nummer = m.Nummer, Name = m.Name, Vorname = m.Vorname, Anzeige = m.Anzeige
                }).ToList()
            };
        }

        Answer_Check_Login Check_Login(Parameter_Check_Login p, Mitarbeiter _)
        {
            Mitarbeiter oMitarbeiter = Daten.Finde_Mitarbeiter(p.Mitarbeiter_Id);
            if (oMitarbeiter == null || oMitarbeiter.Passwort != p.Passwort)
                return Fehler<Answer_Check_Login>("Das Passwort ist falsch.");
            Guid gToken = Guid.NewGuid();
            Daten.Anmeldungen[oMitarbeiter.Id] = gToken;
            return new Answer_Check_Login { Status = "ok", Meldung = "", Token = gToken };
        }

        // ---------------------------------------------------------------- Stammdaten

        Answer_Get_Einstellungen Get_Einstellungen(Parameter_Get_Einstellungen p, Mitarbeiter oMitarbeiter)
        {
            EinstellungenDTO oEinstellungen = JObject.FromObject(Daten.Einstellungen).ToObject<EinstellungenDTO>();
            oEinstellungen.MitarbeiterDarfStornieren = oMitarbeiter.DarfStornieren;
            oEinstellungen.MitarbeiterDarfStornieren_Nicht_Gedruckt = oMitarbeiter.DarfStornieren_Nicht_Gedruckt;
            return new Answer_Get_Einstellungen { Status = "ok", Meldung = "", Einstellungen = oEinstellungen };
        }

        Answer_Get_Artikelgruppen Get_Artikelgruppen(Parameter_Get_Artikelgruppen p, Mitarbeiter _) =>
            new Answer_Get_Artikelgruppen { Status = "ok", Meldung = "", List_Artikelgruppen = Daten.List_Artikelgruppen.OrderBy(g => g.iNummer).ToList() };

        /// <summary>Ein Artikel, wie ihn die App bekommt: mit den Bemerkungen seiner Artikelgruppe.</summary>
        ArtikelDTO Artikel_Ausgabe(ArtikelDTO oArtikel)
        {
            ArtikelDTO oKopie = JObject.FromObject(oArtikel).ToObject<ArtikelDTO>();
            ArtikelgruppeDTO oGruppe = Daten.List_Artikelgruppen.FirstOrDefault(g => g.Guid_Artikelgruppe == oArtikel.Guid_Artikelgruppe);
            oKopie.List_Bemerkungen = oGruppe?.List_Bemerkungen?.ToList() ?? new List<classBemerkung>();
            return oKopie;
        }

        Answer_Get_Artikel Get_Artikel(Parameter_Get_Artikel p, Mitarbeiter _) =>
            new Answer_Get_Artikel { Status = "ok", Meldung = "", List_Artikel = Daten.List_Artikel.Select(Artikel_Ausgabe).ToList() };

        Answer_Get_Direkttasten Get_Direkttasten(Parameter_Get_Direkttasten p, Mitarbeiter _) =>
            new Answer_Get_Direkttasten
            {
                Status = "ok",
                Meldung = "",
                List_Direkttasten = Daten.List_Direkttasten
                    .Select(id => Daten.List_Artikel.FirstOrDefault(a => a.Guid_Artikel == id))
                    .Where(a => a != null).Select(Artikel_Ausgabe).ToList()
            };

        Answer_Get_Tischplaene Get_Tischplaene(Parameter_Get_Tischplaene p, Mitarbeiter _) =>
            new Answer_Get_Tischplaene
            {
                Status = "ok",
                Meldung = "",
                List_Tischplan = Daten.List_Tischplaene.Select(t => new TischplanDTO { Id = t.Id, Name = t.Name, sId = t.Id.ToString() }).ToList()
            };

        Answer_Get_Gaenge Get_Gaenge(Parameter_Get_Gaenge p, Mitarbeiter _) =>
            new Answer_Get_Gaenge { Status = "ok", Meldung = "", List_Gaenge = Daten.List_Gaenge.ToList() };

        Answer_Get_Zahlarten Get_Zahlarten(Parameter_Get_Zahlarten p, Mitarbeiter _) =>
            new Answer_Get_Zahlarten { Status = "ok", Meldung = "", List_Zahlarten = Daten.List_Zahlarten.OrderBy(z => z.Reihenfolge).ToList() };

        Answer_Get_Stornogruende Get_Stornogruende(Parameter_Get_Stornogruende p, Mitarbeiter _) =>
            new Answer_Get_Stornogruende { Status = "ok", Meldung = "", List_Stornogruende = Daten.List_Stornogruende.OrderBy(s => s.Reihenfolge).ToList() };

        Answer_Get_Gaeste Get_Gaeste(Parameter_Get_Gaeste p, Mitarbeiter _) =>
            new Answer_Get_Gaeste { Status = "ok", Meldung = "", List_Gaeste = Daten.List_Gaeste.ToList() };

        // ---------------------------------------------------------------- Tische

        Answer_Get_Tische Get_Tische(Parameter_Get_Tische p, Mitarbeiter _)
        {
            Tischplan oPlan = Daten.List_Tischplaene.FirstOrDefault(t => t.Id == p.Tischplan_Id);
            if (oPlan == null)
                return Fehler<Answer_Get_Tische>("Der Tischplan ist nicht bekannt.");

            List<TischDTO> List_Tische = new List<TischDTO>();
            foreach (Tisch oTisch in oPlan.List_Tische)
            {
                List<Verkauf> List_Offen = Daten.Offene_Positionen(oTisch.Id).ToList();
                bool bBelegt = List_Offen.Count > 0;

                List<GastDTO> List_Gaeste = List_Offen.GroupBy(v => v.Gast).OrderBy(g => g.Key)
                    .Select(g => new GastDTO { GastNummer = g.Key, Betrag = g.Sum(v => v.Gesamtpreis), LetzteBuchung = g.Max(v => v.Zeit) }).ToList();
                if (!bBelegt)
                    List_Gaeste.Add(new GastDTO { GastNummer = 1, Betrag = 0m });

                List_Tische.Add(new TischDTO
                {
                    Id = oTisch.Id,
                    Nummer = oTisch.Nummer.ToString(),
                    iNummer = oTisch.Nummer,
                    Name = oTisch.Name,
                    Saldo = List_Offen.Sum(v => v.Gesamtpreis).ToString("F2", De),
                    Letzte_Buchung = bBelegt ? List_Offen.Max(v => v.Zeit).ToString("HH:mm") : "",
                    List_Gaeste = List_Gaeste,
                    Mitarbeiter = bBelegt ? List_Offen.OrderBy(v => v.Zeit).First().Mitarbeiter_Id : Guid.Empty,
                    Hintergrundfarbe = bBelegt ? Daten.Farben.Belegt_Hintergrund : Daten.Farben.Frei_Hintergrund,
                    Schriftfarbe = bBelegt ? Daten.Farben.Belegt_Schrift : Daten.Farben.Frei_Schrift
                });
            }
            return new Answer_Get_Tische { Status = "ok", Meldung = "", List_Tische = List_Tische };
        }

        // ---------------------------------------------------------------- Buchen und Anzeigen

        Answer_Set_Artikel Set_Artikel(Parameter_Set_Artikel p, Mitarbeiter oMitarbeiter)
        {
            if (Daten.Finde_Tisch(p.Tisch_Id) == null)
                return Fehler<Answer_Set_Artikel>("Der Tisch ist nicht bekannt.");
            if (p.Gast < 1)
                return Fehler<Answer_Set_Artikel>("Die Gastnummer " + p.Gast + " ist ungültig.");

            List<ArtikelDTO> List_Artikel = p.List_Artikel ?? new List<ArtikelDTO>();
            foreach (ArtikelDTO oGebucht in List_Artikel)
            {
                if (!Daten.List_Artikel.Any(a => a.Guid_Artikel == oGebucht.Guid_Artikel))
                    return Fehler<Answer_Set_Artikel>("Der Artikel " + oGebucht.Guid_Artikel + " ist nicht bekannt.");
                if (oGebucht.iMenge <= 0)
                    return Fehler<Answer_Set_Artikel>("Die Menge muss größer als 0 sein.");
                if (oGebucht.Guid_Gang != Guid.Empty && !Daten.List_Gaenge.Any(g => g.Id == oGebucht.Guid_Gang))
                    return Fehler<Answer_Set_Artikel>("Der Gang ist nicht bekannt.");
            }

            DateTime dJetzt = DateTime.Now;
            foreach (ArtikelDTO oGebucht in List_Artikel)
            {
                ArtikelDTO oStamm = Daten.List_Artikel.First(a => a.Guid_Artikel == oGebucht.Guid_Artikel);
                Daten.List_Verkauf.Add(new Verkauf
                {
                    Id = Guid.NewGuid(),
                    Gruppe = Guid.NewGuid(),
                    Tisch_Id = p.Tisch_Id,
                    Gast = p.Gast,
                    Artikel_Id = oStamm.Guid_Artikel,
                    Artikelgruppe_Id = oStamm.Guid_Artikelgruppe,
                    Nummer = oStamm.iNummer,
                    Bezeichnung = oStamm.sBezeichnung,
                    // The remarks' surcharges (negative: discounts) are billed with the article.
                    Preis = oGebucht.dVerkaufspreis + (oGebucht.List_Bemerkungen?.Sum(b => b.dZuschlag_Abschlag) ?? 0m),
                    Menge = oGebucht.iMenge,
                    Mehrwertsteuer = oGebucht.dMehrwertsteuer ?? oStamm.dMehrwertsteuer ?? 0m,
                    Gang_Id = oGebucht.Guid_Gang,
                    Gaeste = p.GastAnzahl,
                    Mitarbeiter_Id = oMitarbeiter.Id,
                    Zeit = dJetzt,
                    Kuechen_Beleg = false,
                    List_Bemerkungen = oGebucht.List_Bemerkungen?.ToList() ?? new List<classBemerkung>()
                });
            }
            return new Answer_Set_Artikel { Status = "ok", Meldung = "" };
        }

        // A table without open positions (also one the till does not know) has an empty bill.
        Answer_Get_Verkauf Get_Verkauf(Parameter_Get_Verkauf p, Mitarbeiter _)
        {
            return new Answer_Get_Verkauf
            {
                Status = "ok",
                Meldung = "",
                List_Verkauf = Daten.Offene_Positionen(p.Tisch_Id).Where(v => v.Gast == p.Gast).Select(v => new VerkaufDTO
                {
                    TEMPVERKAUF_ID = v.Id,
                    GRUPPE = v.Gruppe,
                    ARTIKELSTAMM_ID = v.Artikel_Id,
                    ARTIKELGRUPPE_ID = v.Artikelgruppe_Id,
                    NUMMER = v.Nummer,
                    BEZEICHNUNG = v.Bezeichnung,
                    PREIS = v.Preis,
                    MENGE = v.Menge,
                    GESAMTPREIS = v.Gesamtpreis,
                    MEHRWERTSTEUER = v.Mehrwertsteuer,
                    KUECHEN_BELEG = v.Kuechen_Beleg,
                    GANG_ID = v.Gang_Id,
                    GANG = Gang_Kuerzel(v.Gang_Id),
                    BEMERKUNGEN = v.Bemerkungen,
                    GAESTE = v.Gaeste
                }).ToList()
            };
        }

        string Gang_Kuerzel(Guid Gang_Id) => Daten.List_Gaenge.FirstOrDefault(g => g.Id == Gang_Id)?.Kuerzel ?? "";

        // ---------------------------------------------------------------- Stornieren

        /// <summary>Was von einer Position noch storniert werden kann: ihre Menge plus die (negativen) Stornozeilen derselben Gruppe.</summary>
        decimal Restmenge(Verkauf oPosition) =>
            oPosition.Menge + Daten.List_Verkauf.Where(v => v.Ist_Storno && v.Gruppe == oPosition.Gruppe && v != oPosition).Sum(v => v.Menge);

        Answer_Check_Position_Bereits_Storniert Check_Position_Bereits_Storniert(Parameter_Check_Position_Bereits_Storniert p, Mitarbeiter _)
        {
            Verkauf oPosition = Daten.List_Verkauf.FirstOrDefault(v => v.Id == p.Verkauf_Id);
            bool bStorniert = oPosition == null || oPosition.Ist_Storno || p.StornierteMenge > Restmenge(oPosition);
            return new Answer_Check_Position_Bereits_Storniert { Status = "ok", Meldung = "", Storniert = bStorniert };
        }

        Answer_Delete_Verkauf Delete_Verkauf(Parameter_Delete_Verkauf p, Mitarbeiter oMitarbeiter)
        {
            Verkauf oPosition = Daten.List_Verkauf.FirstOrDefault(v => v.Id == p.Verkauf_Id);
            if (oPosition == null)
                return Fehler<Answer_Delete_Verkauf>("Die Position ist nicht mehr vorhanden.");
            if (oPosition.Ist_Storno)
                return Fehler<Answer_Delete_Verkauf>("Eine stornierte Position kann nicht erneut storniert werden.");
            if (p.StornierteMenge <= 0)
                return Fehler<Answer_Delete_Verkauf>("Die Stornomenge muss größer als 0 sein.");
            if (p.StornierteMenge > Restmenge(oPosition))
                return Fehler<Answer_Delete_Verkauf>("Die Position wurde bereits storniert oder die Stornomenge überschreitet die gebuchte Menge.");

            StornogrundDTO oGrund = Daten.List_Stornogruende.FirstOrDefault(s => s.Id == p.Stornogrund_Id);
            if (p.Stornogrund_Id != Guid.Empty && oGrund == null)
                return Fehler<Answer_Delete_Verkauf>("Der Stornogrund ist nicht bekannt.");

            if (!oPosition.Kuechen_Beleg)
            {
                // Noch nicht in der Küche: die Menge einfach verringern.
                oPosition.Menge -= p.StornierteMenge;
                if (oPosition.Menge <= 0)
                    Daten.List_Verkauf.Remove(oPosition);
                return new Answer_Delete_Verkauf { Status = "ok", Meldung = "" };
            }

            // Schon in der Küche: eine Stornozeile, die der nächste Küchenbeleg meldet.
            Daten.List_Verkauf.Add(new Verkauf
            {
                Id = Guid.NewGuid(),
                Gruppe = oPosition.Gruppe,
                Tisch_Id = oPosition.Tisch_Id,
                Gast = oPosition.Gast,
                Artikel_Id = oPosition.Artikel_Id,
                Artikelgruppe_Id = oPosition.Artikelgruppe_Id,
                Nummer = oPosition.Nummer,
                Bezeichnung = oPosition.Bezeichnung,
                Preis = oPosition.Preis,
                Menge = -p.StornierteMenge,
                Mehrwertsteuer = oPosition.Mehrwertsteuer,
                Gang_Id = oPosition.Gang_Id,
                Gaeste = oPosition.Gaeste,
                Mitarbeiter_Id = oMitarbeiter.Id,
                Zeit = DateTime.Now,
                Kuechen_Beleg = false,
                List_Bemerkungen = oGrund == null
                    ? new List<classBemerkung>()
                    : new List<classBemerkung> { new classBemerkung { Guid_Bemerkung = oGrund.Id, sBezeichnung = oGrund.Name } }
            });
            return new Answer_Delete_Verkauf { Status = "ok", Meldung = "" };
        }

        // ---------------------------------------------------------------- Drucken und Abrechnen

        Answer_Print_Kuechenbeleg Print_Kuechenbeleg(Parameter_Print_Kuechenbeleg p, Mitarbeiter oMitarbeiter)
        {
            Tisch oTisch = Daten.Finde_Tisch(p.Tisch_Id);
            if (oTisch == null)
                return Fehler<Answer_Print_Kuechenbeleg>("Der Tisch ist nicht bekannt.");

            List<Verkauf> List_Neu = Daten.Offene_Positionen(oTisch.Id).Where(v => !v.Kuechen_Beleg).ToList();
            if (List_Neu.Count == 0)
                return new Answer_Print_Kuechenbeleg { Status = "ok", Meldung = "Es gibt nichts Neues zu drucken.", Job_Id = Guid.Empty };

            Guid gJob = Drucke_Kuechenbeleg(oTisch, oMitarbeiter, List_Neu);
            List_Neu.ForEach(v => v.Kuechen_Beleg = true);
            return new Answer_Print_Kuechenbeleg { Status = "ok", Meldung = "", Job_Id = gJob };
        }

        Answer_Print_NaechsterGang Print_NaechsterGang(Parameter_Print_NaechsterGang p, Mitarbeiter oMitarbeiter)
        {
            Tisch oTisch = Daten.Finde_Tisch(p.Tisch_Id);
            if (oTisch == null)
                return Fehler<Answer_Print_NaechsterGang>("Der Tisch ist nicht bekannt.");
            GangDTO oGang = Daten.List_Gaenge.FirstOrDefault(g => g.Id == p.Gang_Id);
            if (oGang == null)
                return Fehler<Answer_Print_NaechsterGang>("Der Gang ist nicht bekannt.");

            Guid gJob = Drucke_NaechsterGang(oTisch, oMitarbeiter, oGang, p.Gast);
            return new Answer_Print_NaechsterGang { Status = "ok", Meldung = "", Job_Id = gJob };
        }

        Answer_Create_Bon Create_Bon(Parameter_Create_Bon p, Mitarbeiter oMitarbeiter)
        {
            Tisch oTisch = Daten.Finde_Tisch(p.Tisch_Id);
            if (oTisch == null)
                return Fehler<Answer_Create_Bon>("Der Tisch ist nicht bekannt.");
            ZahlartDTO oZahlart = Daten.List_Zahlarten.FirstOrDefault(z => z.Id == p.Zahlart_Id);
            if (oZahlart == null)
                return Fehler<Answer_Create_Bon>("Die Zahlart ist nicht bekannt.");
            if (p.AufZimmerBuchen && p.ZimmerGast == null)
                return Fehler<Answer_Create_Bon>("Für die Buchung auf das Zimmer fehlt der Gast.");

            // Die abzurechnenden Zeilen: (Position, Menge).
            List<(Verkauf oPosition, decimal dMenge)> List_Zeilen = new List<(Verkauf, decimal)>();
            bool bTeilrechnung = p.List_Umbuchen != null && p.List_Umbuchen.Count > 0;
            if (bTeilrechnung)
            {
                foreach (TischSeparierenDTO oUmbuchen in p.List_Umbuchen.Where(u => u.MengeAuf != 0))
                {
                    Verkauf oPosition = Daten.Offene_Positionen(oTisch.Id).FirstOrDefault(v => v.Id == oUmbuchen.VerkaufId);
                    if (oPosition == null)
                        return Fehler<Answer_Create_Bon>("Eine Position ist auf diesem Tisch nicht mehr offen.");
                    if (Math.Sign(oUmbuchen.MengeAuf) != Math.Sign(oPosition.Menge) || Math.Abs(oUmbuchen.MengeAuf) > Math.Abs(oPosition.Menge))
                        return Fehler<Answer_Create_Bon>("Die Menge für '" + oPosition.Bezeichnung + "' übersteigt die offene Menge.");
                    List_Zeilen.Add((oPosition, oUmbuchen.MengeAuf));
                }
            }
            else
            {
                List_Zeilen.AddRange(Daten.Offene_Positionen(oTisch.Id).Where(v => v.Gast == p.Gast).Select(v => (v, v.Menge)));
            }
            if (List_Zeilen.Count == 0)
                return Fehler<Answer_Create_Bon>("Es gibt keine offenen Positionen zum Abrechnen.");

            Guid gJob = Drucke_Rechnung(oTisch, oMitarbeiter, p, oZahlart, bTeilrechnung, List_Zeilen);

            foreach ((Verkauf oPosition, decimal dMenge) in List_Zeilen)
            {
                oPosition.Menge -= dMenge;
                if (oPosition.Menge == 0)
                    Daten.List_Verkauf.Remove(oPosition);
            }
            return new Answer_Create_Bon { Status = "ok", Meldung = "", Job_Id = gJob };
        }
    }
}
