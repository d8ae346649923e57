// Stand-in for the WelriNia till server (which cannot be had here): its in-memory state,
// loaded once from Daten.json and never written back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using WelriNia.MobileInterfaces;

namespace WelriNiaServer
{
    public class Daten
    {
        public EinstellungenDTO Einstellungen { get; set; }
        public Tischfarben Farben { get; set; }
        public List<Kasse> List_Kassen { get; set; } = new List<Kasse>();
        public List<Geraet> List_Geraete { get; set; } = new List<Geraet>();
        public List<Mitarbeiter> List_Mitarbeiter { get; set; } = new List<Mitarbeiter>();
        public List<Tischplan> List_Tischplaene { get; set; } = new List<Tischplan>();
        public List<ArtikelgruppeDTO> List_Artikelgruppen { get; set; } = new List<ArtikelgruppeDTO>();
        public List<ArtikelDTO> List_Artikel { get; set; } = new List<ArtikelDTO>();
        /// <summary>Die Artikel (Guid_Artikel), die als Direkttasten erscheinen, in dieser Reihenfolge.</summary>
        public List<Guid> List_Direkttasten { get; set; } = new List<Guid>();
        public List<GangDTO> List_Gaenge { get; set; } = new List<GangDTO>();
        public List<ZahlartDTO> List_Zahlarten { get; set; } = new List<ZahlartDTO>();
        public List<StornogrundDTO> List_Stornogruende { get; set; } = new List<StornogrundDTO>();
        public List<GaesteDTO> List_Gaeste { get; set; } = new List<GaesteDTO>();
        /// <summary>Die offenen Positionen aller Tische in Buchungsreihenfolge (Stornozeilen mit negativer Menge).</summary>
        public List<Verkauf> List_Verkauf { get; set; } = new List<Verkauf>();

        /// <summary>Mitarbeiter-Id → das zuletzt ausgegebene (gültige) Token.</summary>
        [JsonIgnore]
        public Dictionary<Guid, Guid> Anmeldungen { get; } = new Dictionary<Guid, Guid>();

        public static Daten Laden(string sPfad)
        {
            return JsonConvert.DeserializeObject<Daten>(File.ReadAllText(sPfad));
        }

        public IEnumerable<Tisch> Alle_Tische => List_Tischplaene.SelectMany(t => t.List_Tische);

        public Tisch Finde_Tisch(Guid Id) => Alle_Tische.FirstOrDefault(t => t.Id == Id);

        public Mitarbeiter Finde_Mitarbeiter(Guid Id) => List_Mitarbeiter.FirstOrDefault(m => m.Id == Id);

        public IEnumerable<Verkauf> Offene_Positionen(Guid Tisch_Id) => List_Verkauf.Where(v => v.Tisch_Id == Tisch_Id);
    }

    public class Kasse
    {
        public Guid Id { get; set; }
        public int Nummer { get; set; }
        public string Name { get; set; }
    }

    public class Geraet
    {
        public string IMEI { get; set; }
        public string Bezeichnung { get; set; }
        public Guid Kasse_Id { get; set; }
    }

    public class Mitarbeiter
    {
        public Guid Id { get; set; }
        public int Nummer { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Passwort { get; set; }
        /// <summary>Darf Positionen stornieren, die schon auf einem Küchenbeleg stehen.</summary>
        public bool DarfStornieren { get; set; }
        /// <summary>Darf Positionen stornieren, die noch nicht gedruckt sind.</summary>
        public bool DarfStornieren_Nicht_Gedruckt { get; set; }

        public string Anzeige => Nummer + " - " + Vorname + " " + Name;
    }

    public class Tischplan
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<Tisch> List_Tische { get; set; } = new List<Tisch>();
    }

    public class Tisch
    {
        public Guid Id { get; set; }
        public int Nummer { get; set; }
        public string Name { get; set; }
    }

    public class Tischfarben
    {
        public string Frei_Hintergrund { get; set; }
        public string Frei_Schrift { get; set; }
        public string Belegt_Hintergrund { get; set; }
        public string Belegt_Schrift { get; set; }
    }

    /// <summary>Eine offene Position (TEMPVERKAUF) eines Tisches und Gastes.</summary>
    public class Verkauf
    {
        public Guid Id { get; set; }
        public Guid Gruppe { get; set; }
        public Guid Tisch_Id { get; set; }
        public int Gast { get; set; }
        public Guid Artikel_Id { get; set; }
        public Guid Artikelgruppe_Id { get; set; }
        public int Nummer { get; set; }
        public string Bezeichnung { get; set; }
        public decimal Preis { get; set; }
        public decimal Menge { get; set; }
        public decimal Mehrwertsteuer { get; set; }
        public Guid Gang_Id { get; set; }
        public int Gaeste { get; set; }
        public Guid Mitarbeiter_Id { get; set; }
        public DateTime Zeit { get; set; }
        public bool Kuechen_Beleg { get; set; }
        public List<classBemerkung> List_Bemerkungen { get; set; } = new List<classBemerkung>();

        public bool Ist_Storno => Menge < 0;
        public decimal Gesamtpreis => Menge * Preis;
        public string Bemerkungen => string.Join(", ", (List_Bemerkungen ?? new List<classBemerkung>()).Select(b => b.sBezeichnung));
    }
}
