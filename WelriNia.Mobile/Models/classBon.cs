/*
 * Holds booking data for one Tisch_ID, Gast and Gang_ID: ArtikelgruppeDTO and VerkaufDTO lists, a
 * Summe, an observable list of ArtikelItem entries, and the selected article and sale. ArtikelItem
 * and BuchungItem are nested here with the same members as in classArtikel plus two colour
 * strings, so the two sets of types stay separate. Properties with backing fields call
 * RaisePropertyChanged with their name on each set; the keys declared without backing fields do
 * not.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WelriNia.MobileInterfaces;

namespace WelriNia.Mobile.Models
{
    public class classBon: classWPFPropertyChanged
    {
        /// <summary>
        /// Colour values are plain strings, and nothing here checks their format.
        /// </summary>
        public class ArtikelItem: classWPFPropertyChanged
        {
            public System.Guid Artikel_ID { get; set; }
            public bool In_Umsatz { get; set; }
            /// <summary>
            /// The nullable type keeps an unset rate distinct from a rate of 0.
            /// </summary>
            public decimal? Mehrwertsteuer { get; set; }
            public decimal? Mehrwertsteuer_Verringert { get; set; }
            public decimal Preis { get; set; }

            //***********************************UI****************************************
            public string Bezeichnung { get; set; }
            public string Info { get; set; }
            public string Farbe_Hintergrund { get; set; }
            public string Farbe_Schrift { get; set; }
            public int Nummer { get; set; }
            public bool Bemerkung_Pflicht { get; set; }

            private int _Gesamtmenge;
            /// <summary>
            /// Both totals are stored as set and are not computed from List_Gebuchte_Artikel, so
            /// code that edits that list must set them as well.
            /// </summary>
            public int Gesamtmenge
            {
                get { return _Gesamtmenge; }
                set { _Gesamtmenge = value; RaisePropertyChanged("Gesamtmenge"); }
            }

            private decimal _Gesamtpreis;
            public decimal Gesamtpreis
            {
                get { return _Gesamtpreis; }
                set { _Gesamtpreis = value; RaisePropertyChanged("Gesamtpreis"); }
            }

            /// <summary>
            /// Null until assigned, and item changes in this List&lt;T&gt; raise no events.
            /// </summary>
            public List<BuchungItem> List_Gebuchte_Artikel { get; set; }
        }

        /// <summary>
        /// Matches classArtikel.BuchungItem member for member but is a separate type.
        /// </summary>
        public class BuchungItem: classWPFPropertyChanged
        {
            private System.Guid _ID;
            public System.Guid ID
            {
                get { return _ID; }
                set { _ID = value; RaisePropertyChanged("ID"); }
            }
            private int _Verkaufsmenge;
            public int Verkaufsmenge
            {
                get { return _Verkaufsmenge; }
                set { _Verkaufsmenge = value; RaisePropertyChanged("Verkaufsmenge"); }
            }
            private decimal _Verkaufspreis;
            public decimal Verkaufspreis
            {
                get { return _Verkaufspreis; }
                set { _Verkaufspreis = value; RaisePropertyChanged("Verkaufspreis"); }
            }
            private System.Guid _Gang;
            public System.Guid Gang
            {
                get { return _Gang; }
                set { _Gang = value; RaisePropertyChanged("Gang"); }
            }
            private string _Gang_Bezeichnung;
            public string Gang_Bezeichnung
            {
                get { return _Gang_Bezeichnung; }
                set { _Gang_Bezeichnung = value; RaisePropertyChanged("Gang_Bezeichnung"); }
            }
            /// <summary>
            /// The only BuchungItem property that doesn't notify; replacing the list announces
            /// nothing.
            /// </summary>
            public List<MobileInterfaces.classBemerkung> List_Gebuchte_Bemerkungen { get; set; }
        }
        
        /// <summary>
        /// Auto-properties without notification, so changing them after display isn't announced.
        /// </summary>
        public System.Guid Tisch_ID { get; set; }
        public string Tisch { get; set; }
        public int Gast { get; set; }
        public System.Guid Gang_ID { get; set; }
        private List<ArtikelgruppeDTO> _List_Artikelgruppen;
        private List<VerkaufDTO> _List_Verkauf;
        private decimal _Summe;
        private ObservableCollection<ArtikelItem> _List_Direkttasten;
        private ArtikelItem _Aktuelles_ArtikelItem;
        private VerkaufDTO _Aktuelles_VerkaufDTO;

        public List<ArtikelgruppeDTO> List_Artikelgruppen
        {
            get { return _List_Artikelgruppen; }
            set { _List_Artikelgruppen = value; RaisePropertyChanged("List_Artikelgruppen"); }
        }
        /// <summary>
        /// Assign a new list to announce a change; adding to the current List&lt;T&gt; raises
        /// nothing.
        /// </summary>
        public List<VerkaufDTO> List_Verkauf
        {
            get { return _List_Verkauf; }
            set { _List_Verkauf = value; RaisePropertyChanged("List_Verkauf"); }
        }
        /// <summary>
        /// Stored as set; it is not summed from List_Verkauf or List_Direkttasten here.
        /// </summary>
        public decimal Summe
        {
            get { return _Summe; }
            set { _Summe = value; RaisePropertyChanged("Summe"); }
        }
        /// <summary>
        /// Observable, unlike the two List&lt;T&gt; properties above, so the collection itself
        /// reports item adds and removes.
        /// </summary>
        public ObservableCollection<ArtikelItem> List_Direkttasten
        {
            get { return _List_Direkttasten; }
            set { _List_Direkttasten = value; RaisePropertyChanged("List_Direkttasten"); }
        }
        public ArtikelItem Aktuelles_ArtikelItem
        {
            get { return _Aktuelles_ArtikelItem; }
            set { _Aktuelles_ArtikelItem = value; RaisePropertyChanged("Aktuelles_ArtikelItem"); }
        }
        /// <summary>
        /// Independent of Aktuelles_ArtikelItem; setting one leaves the other unchanged.
        /// </summary>
        public VerkaufDTO Aktuelles_VerkaufDTO
        {
            get { return _Aktuelles_VerkaufDTO; }
            set { _Aktuelles_VerkaufDTO = value; RaisePropertyChanged("Aktuelles_VerkaufDTO"); }
        }
    }
}
