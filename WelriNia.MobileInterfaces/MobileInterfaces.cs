/*
 * Declares the data shapes for requests (Parameter_ classes) and answers (Answer_ classes) between
 * a mobile client and a register-side service, plus the DTOs they carry for staff, tables,
 * articles, sales, payment types, cancellation reasons, guests and settings. No type here has
 * logic. Every Answer_ class has Status and Meldung strings next to its payload.
 * Answer_Check_Login is the only answer with a Token, and most requests carry that Token with
 * Mitarbeiter_Id. The exceptions are Parameter_Check_Login, Parameter_Check_Geraet and
 * Parameter_Get_Mitarbeiter. Nothing is initialized, so lists and nested objects stay null and
 * Guids stay Guid.Empty until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace WelriNia.MobileInterfaces
{
    /// <summary>
    /// Carries the Mitarbeiter_Id, Token and Kasse_Id trio that several requests repeat. An unset
    /// Guid here is Guid.Empty, not null, so a missing value only shows up as an all-zero Guid.
    /// </summary>
    public class Parameter_Get_Artikelgruppen
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        /// <summary>
        /// Sets nothing, so each property keeps its type's default value.
        /// </summary>
        public Parameter_Get_Artikelgruppen() { }
    }

    /// <summary>
    /// Same trio as the other Get requests plus Tischplan_Id, the only request field of that name.
    /// </summary>
    public class Parameter_Get_Tische
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        public Guid Tischplan_Id { get; set; }
        public Parameter_Get_Tische() { }
    }

    public class Parameter_Get_Tischplaene
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        public Parameter_Get_Tischplaene() { }
    }

    public class Parameter_Get_Direkttasten
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        public Parameter_Get_Direkttasten() { }
    }

    public class Parameter_Get_Einstellungen
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        public Parameter_Get_Einstellungen() { }
    }

    /// <summary>
    /// List_Artikel is null until assigned, not an empty list, so consumers must handle both. Gast
    /// and GastAnzahl are plain ints that default to 0 when the client omits them.
    /// </summary>
    public class Parameter_Set_Artikel
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public List<ArtikelDTO> List_Artikel { get; set; }
        public Guid Tisch_Id { get; set; }
        public int Gast { get; set; }
        public int GastAnzahl { get; set; }
        public Guid Kasse_Id { get; set; }
        public Parameter_Set_Artikel() { }
    }

    /// <summary>
    /// The request with the most fields. List_Umbuchen holds TischSeparierenDTO entries and
    /// ZimmerGast holds a GaesteDTO; both are references and stay null unless set. Summe is a
    /// decimal, so money amounts avoid binary floating-point rounding.
    /// </summary>
    public class Parameter_Create_Bon
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Kasse_Id { get; set; }
        public Guid Zahlart_Id { get; set; }
        public List<TischSeparierenDTO> List_Umbuchen { get; set; }
        public Guid Tisch_Id { get; set; }
        public int Gast { get; set; }
        public bool Bewirtungsbeleg { get; set; }
        public bool Quittung { get; set; }
        public string Rechnungsadresse { get; set; }
        public decimal Summe { get; set; }
        public string Rechnungsdrucker { get; set; }

        /// <summary>
        /// All four flags default to false, so a client that never sets them gets the false branch
        /// of whatever reads them.
        /// </summary>
        public bool DruckeVornameRechnung { get; set; } 
        public bool DruckeNachnameRechnung { get; set; }
        public bool AufZimmerBuchen { get; set; }
        public bool AusserhausRechnung { get; set; }

        /// <summary>
        /// Only a reference is stored; a client sending AufZimmerBuchen without filling this leaves
        /// it null.
        /// </summary>
        public GaesteDTO ZimmerGast { get; set; }
        public Parameter_Create_Bon() { }
    }

    /// <summary>
    /// Same three properties as Parameter_Get_Artikelgruppen in a different declaration order,
    /// which does not change how the properties are read or set.
    /// </summary>
    public class Parameter_Get_Artikel
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Kasse_Id { get; set; }
        public Guid Token { get; set; }
        public Parameter_Get_Artikel() { }
    }

    public class Parameter_Print_Kuechenbeleg
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Tisch_Id { get; set; }
        public Parameter_Print_Kuechenbeleg() { }
    }

    /// <summary>
    /// Adds Gang_Id, Gast and a Drucker name string to the table and register ids; Drucker is free
    /// text with no check here.
    /// </summary>
    public class Parameter_Print_NaechsterGang
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Tisch_Id { get; set; }
        public Guid Kasse_Id { get; set; }
        public Guid Gang_Id { get; set; }
        public int Gast { get; set; }
        public string Drucker { get; set; }
        public Parameter_Print_NaechsterGang() { }
    }

    /// <summary>
    /// Only the Mitarbeiter_Id and Token pair, with no Kasse_Id or Tisch_Id, as in
    /// Parameter_Get_Zahlarten, Parameter_Get_Stornogruende and Parameter_Get_Gaeste.
    /// </summary>
    public class Parameter_Get_Gaenge 
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Parameter_Get_Gaenge() { }
    }

    public class Parameter_Get_Zahlarten 
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Parameter_Get_Zahlarten() { }
    }

    public class Parameter_Get_Stornogruende
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Parameter_Get_Stornogruende() { }
    }

    public class Parameter_Get_Verkauf
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Tisch_Id { get; set; }
        public int Gast { get; set; }
        public Parameter_Get_Verkauf() { }
    }

    /// <summary>
    /// StornierteMenge and GesamtMenge are decimals, so fractional quantities fit, for example 0.5
    /// cancelled out of 2. The class itself does not check that the first is at most the second.
    /// </summary>
    public class Parameter_Delete_Verkauf
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Tisch_Id { get; set; }
        public Guid Verkauf_Id { get; set; }
        public Guid Stornogrund_Id { get; set; }
        public decimal StornierteMenge { get; set; }
        public decimal GesamtMenge { get; set; }
        public int Gast { get; set; }
        public Parameter_Delete_Verkauf() { }
    }

    public class Parameter_Get_Gaeste 
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Parameter_Get_Gaeste() { }
    }

    /// <summary>
    /// Asks about one position by Tisch_Id, Verkauf_Id and Gruppe_Id with a decimal quantity; the
    /// matching answer returns a single bool.
    /// </summary>
    public class Parameter_Check_Position_Bereits_Storniert
    {
        public Guid Mitarbeiter_Id { get; set; }
        public Guid Token { get; set; }
        public Guid Tisch_Id { get; set; }
        public Guid Verkauf_Id { get; set; }
        public Guid Gruppe_Id { get; set; }
        public decimal StornierteMenge { get; set; }
        public Parameter_Check_Position_Bereits_Storniert() { }
    }

    /// <summary>
    /// Has no Token field; the token comes back in Answer_Check_Login. Passwort is a plain string
    /// property.
    /// </summary>
    public class Parameter_Check_Login
    {
        public Guid Mitarbeiter_Id { get; set; }
        public string Passwort { get; set; }
        public Parameter_Check_Login() { }
    }

    /// <summary>
    /// The only request with neither a staff id nor a Token, just the IMEI string.
    /// </summary>
    public class Parameter_Check_Geraet
    {
        public string IMEI { get; set; }
        public Parameter_Check_Geraet() { }
    }

    /// <summary>
    /// Only Kasse_Id, so this request carries no staff identity or Token.
    /// </summary>
    public class Parameter_Get_Mitarbeiter
    {
        public Guid Kasse_Id { get; set; }
        public Parameter_Get_Mitarbeiter() { }
    }

    /// <summary>
    /// Kasse is typed as a string here, while requests take Kasse_Id as a Guid, so a client holding
    /// this value must convert it before reuse.
    /// </summary>
    public class Answer_Check_Geraet
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public string Kasse { get; set; }
        public Answer_Check_Geraet() { }
    }

    /// <summary>
    /// Token is a Guid and is Guid.Empty unless the answer sets it, so a failed login can still
    /// carry an all-zero token.
    /// </summary>
    public class Answer_Check_Login 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public Guid Token { get; set; }
        public Answer_Check_Login() { }
    }

    public class Answer_Get_Mitarbeiter
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<MitarbeiterDTO> List_Mitarbeiter { get; set; }
        public Answer_Get_Mitarbeiter() { }
    }

    public class Answer_Get_Artikel
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<ArtikelDTO> List_Artikel { get; set; }

        public Answer_Get_Artikel() { }
    }

    public class Answer_Set_Artikel
    {
        public string Status { get; set; }
        public string Meldung { get; set; }

        public Answer_Set_Artikel() { }
    }

    /// <summary>
    /// Job_Id appears in this answer, in Answer_Print_NaechsterGang and in Answer_Create_Bon, the
    /// three answers that return a job identifier.
    /// </summary>
    public class Answer_Print_Kuechenbeleg
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public Guid Job_Id { get; set; }

        public Answer_Print_Kuechenbeleg() { }
    }

    public class Answer_Print_NaechsterGang
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public Guid Job_Id { get; set; }

        public Answer_Print_NaechsterGang() { }
    }

    public class Answer_Delete_Verkauf
    {
        public string Status { get; set; }
        public string Meldung { get; set; }

        public Answer_Delete_Verkauf() { }
    }

    /// <summary>
    /// Besides Status and Meldung, Storniert is the only payload; it defaults to false when unset.
    /// </summary>
    public class Answer_Check_Position_Bereits_Storniert
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public bool Storniert { get; set; }
        public Answer_Check_Position_Bereits_Storniert() { }
    }

    public class Answer_Create_Bon
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public Guid Job_Id { get; set; }
        public Answer_Create_Bon() { }
    }

    public class Answer_Get_Artikelgruppen 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<ArtikelgruppeDTO> List_Artikelgruppen { get; set; }
        public Answer_Get_Artikelgruppen() { }
    }

    public class Answer_Get_Tische
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<TischDTO> List_Tische { get; set; }
        public Answer_Get_Tische() { }
    }

    public class Answer_Get_Tischplaene 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<TischplanDTO> List_Tischplan { get; set; }
        public Answer_Get_Tischplaene() { }
    }

    public class Answer_Get_Verkauf 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<VerkaufDTO> List_Verkauf { get; set; }
        public Answer_Get_Verkauf() { }
    }

    /// <summary>
    /// Unlike the other Get answers, the payload is one object rather than a list and is null until
    /// assigned.
    /// </summary>
    public class Answer_Get_Einstellungen 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public EinstellungenDTO Einstellungen { get; set; }
        public Answer_Get_Einstellungen() { }
    }

    /// <summary>
    /// Reuses ArtikelDTO for List_Direkttasten, so these entries have the same fields as those in
    /// Answer_Get_Artikel.
    /// </summary>
    public class Answer_Get_Direkttasten 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<ArtikelDTO> List_Direkttasten{ get; set; }
        public Answer_Get_Direkttasten() { }
    }

    public class Answer_Get_Gaenge 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<GangDTO> List_Gaenge { get; set; }
        public Answer_Get_Gaenge() { }
    }

    public class Answer_Get_Zahlarten 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<ZahlartDTO> List_Zahlarten { get; set; }
        public Answer_Get_Zahlarten() { }
    }

    public class Answer_Get_Stornogruende 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<StornogrundDTO> List_Stornogruende { get; set; }
        public Answer_Get_Stornogruende() { }
    }

    public class Answer_Get_Gaeste 
    {
        public string Status { get; set; }
        public string Meldung { get; set; }
        public List<GaesteDTO> List_Gaeste { get; set; }
        public Answer_Get_Gaeste() { }
    }

    /// <summary>
    /// Id is a Guid of the same type that requests send as Mitarbeiter_Id; Anzeige is a separate
    /// string next to Name and Vorname.
    /// </summary>
    public class MitarbeiterDTO
    {
        public Guid Id { get; set; }
        public int Nummer { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Anzeige { get; set; }
    }

    public class KasseDTO
    {
        public Guid Id { get; set; }
        public int Nummer { get; set; }
        public string Name { get; set; }
        public string Anzeige { get; set; }
    }

    public class TischplanDTO
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string sId { get; set; }
    }

    /// <summary>
    /// Nummer is a string and iNummer an int for the same table, and nothing here keeps them in
    /// step. Saldo and Letzte_Buchung are strings, so computing with them needs parsing, while
    /// GastDTO holds the typed decimal and DateTime.
    /// </summary>
    public class TischDTO
    {
        public Guid Id { get; set; }
        public string Nummer { get; set; }
        public int iNummer { get; set; }
        public string Name { get; set; }
        public string Letzte_Buchung { get; set; }
        public string Saldo { get; set; }
        public string Hintergrundfarbe { get; set; }
        public string Schriftfarbe { get; set; }
        /// <summary>
        /// Elements are GastDTO structs, so list items are copies. Changing one means replacing the
        /// element, because assigning through list[i].Betrag does not compile.
        /// </summary>
        public List<GastDTO> List_Gaeste { get; set; }
        /// <summary>
        /// Holds only the staff Guid, not a MitarbeiterDTO.
        /// </summary>
        public Guid Mitarbeiter { get; set; }
    }

    /// <summary>
    /// A struct, so a default instance has GastNummer 0, Betrag 0 and LetzteBuchung equal to
    /// DateTime.MinValue, not a null.
    /// </summary>
    public struct GastDTO
    {
        public int GastNummer { get; set; }
        public decimal Betrag { get; set; }
        public DateTime LetzteBuchung { get; set; }
    }

    public class GangDTO
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Kuerzel { get; set; }
    }

    /// <summary>
    /// Both quantities are decimals, so split moves can be fractional, for example MengeVon 3 and
    /// MengeAuf 1.5.
    /// </summary>
    public class TischSeparierenDTO
    {
        public Guid VerkaufId { get; set; }
        public decimal MengeVon { get; set; }
        public decimal MengeAuf { get; set; }
    }

    public class ZahlartDTO 
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Bild { get; set; }
        public int Reihenfolge { get; set; }
    }

    public class StornogrundDTO 
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Reihenfolge { get; set; }
    }

    /// <summary>
    /// Gastnummer is a string here, while GastDTO.GastNummer is an int. Anreise and Abreise are
    /// non-nullable DateTimes that default to DateTime.MinValue.
    /// </summary>
    public class GaesteDTO
    {
        public string Zimmernummer { get; set; }
        public string Reservierungsnummer { get; set; }
        public string Gastname { get; set; }
        public string Gastnummer { get; set; }
        public DateTime Anreise { get; set; }
        public DateTime Abreise { get; set; }
    }

    /// <summary>
    /// A flat set of flags, two printer names, one Guid and one int. Every bool defaults to false
    /// and the strings default to null.
    /// </summary>
    public class EinstellungenDTO
    {
        public bool DruckeMitarbeiterNachnameKueche { get; set; }
        public bool DruckeMitarbeiterVornameKueche { get; set; }
        public bool DruckeMitarbeiterNachnameRechnung { get; set; }
        public bool DruckeMitarbeiterVornameRechnung { get; set; }
        public bool DruckeQuittungStandardmaeßig { get; set; }
        public string KuechenBonDrucker { get; set; }
        public string RechnungsDrucker { get; set; }
        public bool BonierenAlleTische { get; set; }
        public bool KuechenbonNachRechnungserstellung { get; set; }
        public bool RabattInProzent { get; set; }
        public bool StornogrundPflicht_Leistungen { get; set; }
        public bool StornogrundPflicht_Leistungen_Nicht_Gedruckt { get; set; }
        public bool MitarbeiterRechteAktiv { get; set; }
        public bool MitarbeiterDarfStornieren { get; set; }
        public bool MitarbeiterDarfStornieren_Nicht_Gedruckt { get; set; }
        public bool VK0Zahlenblock { get; set; }
        public bool WechselgeldBerechen { get; set; }
        public bool ZeigeFensterEingabeGaetseAnzahl { get; set; }
        public bool TischSchließenIstGleichAbrechnen { get; set; }
        /// <summary>
        /// Stays Guid.Empty unless set, which no real id is expected to equal.
        /// </summary>
        public Guid ZahlartHotel_ID { get; set; }
        /// <summary>
        /// A plain int count of minutes with no range check; it defaults to 0.
        /// </summary>
        public int iFarbeAendernTisch_Minuten { get; set; }
    }

    /// <summary>
    /// Uses upper-case property names, unlike the other DTOs. MENGE and GAESTE are decimals, while
    /// Gast in the requests is an int.
    /// </summary>
    public class VerkaufDTO
    {
        public Guid ARTIKELSTAMM_ID { get; set; }
        public Guid ARTIKELGRUPPE_ID { get; set; }
        public int NUMMER { get; set; }
        public string BEZEICHNUNG { get; set; }
        public decimal PREIS { get; set; }
        public decimal MEHRWERTSTEUER { get; set; }
        public bool KUECHEN_BELEG { get; set; }
        public Guid TEMPVERKAUF_ID { get; set; }
        public Guid GRUPPE { get; set; }
        public decimal MENGE { get; set; }
        public decimal GESAMTPREIS { get; set; }
        public Guid GANG_ID { get; set; }
        public string GANG { get; set; }
        public string BEMERKUNGEN { get; set; }
        public decimal GAESTE { get; set; }
    }

    /// <summary>
    /// MENGE is an int here, while VerkaufDTO.MENGE is a decimal, so fractional quantities cannot
    /// be stored in this type.
    /// </summary>
    public class BuchungItemDTO
    {
        public Guid ID { get; set; }
        public int MENGE { get; set; }
        public decimal PREIS { get; set; }
        public Guid GANG_ID { get; set; }
        public string GANG { get; set; }
        public List<classBemerkung> List_Gebuchte_Bemerkungen { get; set; }
    }

    public class ArtikelgruppeDTO
    {
        public Guid Guid_Artikelgruppe { get; set; }
        public int iNummer { get; set; }
        public string sBezeichnung { get; set; }
        public string sAbweichendeBezeichnung { get; set; }
        public int iSeite { get; set; }
        public int iSpalte { get; set; }
        public int iZeile { get; set; }
        public string sBild { get; set; }
        public string sFarbe_Schrift { get; set; }
        public string sFarbe_Hintergrund { get; set; }
        public List<classBemerkung> List_Bemerkungen { get; set; }
    }

    /// <summary>
    /// iMenge is an int quantity, and Guid_Gang defaults to Guid.Empty when no course is set.
    /// </summary>
    public class ArtikelDTO
    {
        public Guid Guid_Artikel { get; set; }
        public Guid Guid_Artikelgruppe { get; set; }
        public int iNummer { get; set; }
        public string sBezeichnung { get; set; }
        public string sInfo { get; set; }
        public decimal dVerkaufspreis { get; set; }
        /// <summary>
        /// Both tax rates are nullable, so null (no value given) is distinct from a rate of 0.
        /// </summary>
        public decimal? dMehrwertsteuer { get; set; }
        public decimal? dMehrwertsteuer_Verringert { get; set; }
        public bool bInUmatz { get; set; }
        public bool bBemerkungPflicht { get; set; }
        public string sFarbe_Hintergrund { get; set; }
        public string sFarbe_Schrift { get; set; }
        public int iMenge { get; set; }
        public Guid Guid_Gang { get; set; }
        public List<classBemerkung> List_Bemerkungen { get; set; }
    }

    /// <summary>
    /// dZuschlag_Abschlag is a single decimal for the amount; this class holds no separate flag for
    /// its direction.
    /// </summary>
    public class classBemerkung
    {
        public Guid Guid_Bemerkung { get; set; }
        public string sBezeichnung { get; set; }
        public decimal dZuschlag_Abschlag { get; set; }
    }
}
