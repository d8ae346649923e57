/*
 * Holds shared application state in static auto-properties that any code in the assembly can read
 * or overwrite, and defines nested data classes for settings and booked items. Nothing here
 * initializes the statics, so the lists and the settings object stay null and the Guids stay
 * Guid.Empty until other code assigns them. In GebuchteArtikel, four property setters call the
 * base class's RaisePropertyChanged with their own name.
 */
using WelriNia.MobileInterfaces;
using System;
using System.Collections.Generic;

namespace WelriNia.Mobile
{
    /// <summary>
    /// Internal by default and without instance members; every property is static, so all callers
    /// share one copy and the last write wins.
    /// </summary>
    class classGemeinsameVariablen
    {
        public static string Bar_BackgroundColor { get; set; }
        public static string Bar_TextColor { get; set; }
        public static Guid Security_Token { get; set; }
        public static Guid Mitarbeiter_ID { get; set; }
        public static Guid Kasse_ID { get; set; }
        public static string sServer_Adresse { get; set; }
        public static bool bTischSchliessen { get; set; }
        public static Guid Tisch_ID { get; set; }
        public static decimal dGebuchteSumme { get; set; }
        public static int AnzahlGaeste { get; set; }
        
        /// <summary>
        /// None of these lists is created here, so a reader must handle null before the first
        /// assignment, and swapping in a new list goes through a plain setter with no notification.
        /// </summary>
        public static List<ArtikelDTO> List_Artikel_Global { get; set; }
        public static List<ArtikelgruppeDTO> List_Artikelgruppe_Global { get; set; }
        public static List<TischplanDTO> List_Tischplan_Global { get; set; }
        public static List<ArtikelDTO> List_Direkttasten_Global { get; set; }
        public static List<ZahlartDTO> List_Zahlarten_Global { get; set; }
        public static List<GangDTO> List_Gaenge_Global { get; set; }
        public static List<StornogrundDTO> List_Stornogruende_Global { get; set; }

        public static EinstellungenDTO Einstellungen_Global { get; set; }
    }

    public class classKlassen
    {
        public class classEinstellungen
        {
            public Guid Letzte_Kasse { get; set; }
            public Guid Letzter_Mitarbeiter { get; set; }
            public string Server_Adresse { get; set; }
            public Guid ID_Geraet { get; set; }
        }


        public class GebuchteArtikel : classWPFPropertyChanged
        {
            bool _Geloescht;
            int _Verkaufsmenge;
            decimal _Verkaufspreis;
            string _Bemerkungen;

            /// <summary>
            /// Buchung_ID, Bezeichnung, Gang_Bezeichnung and List_Gebuchte_Bemerkungen are plain
            /// auto-properties and call nothing when set.
            /// </summary>
            public Guid Buchung_ID { get; set; }
            public string Bezeichnung { get; set; }
            public bool Geloescht
            {
                get { return _Geloescht; }
                set
                {
                    _Geloescht = value;
                    // Called on every assignment, even when the new value equals the old one; the
                    // string must stay in step with the property name if the property is renamed.
                    RaisePropertyChanged("Geloescht");
                }
            }

            public int Verkaufsmenge
            {
                get { return _Verkaufsmenge; }
                set
                {
                    _Verkaufsmenge = value;
                    RaisePropertyChanged("Verkaufsmenge");
                }
            }

            public decimal Verkaufspreis
            {
                get { return _Verkaufspreis; }
                set
                {
                    _Verkaufspreis = value;
                    RaisePropertyChanged("Verkaufspreis");
                }
            }
            public string Gang_Bezeichnung { get; set; }
            public string Bemerkungen
            {
                get { return _Bemerkungen; }
                set
                {
                    _Bemerkungen = value;
                    RaisePropertyChanged("Bemerkungen");
                }
            }

            public List<classBemerkung> List_Gebuchte_Bemerkungen { get; set; }
        }
    }

}
