/*
 * View model data for an article list: an observable collection of ArtikelItem entries, the
 * selected entry, an image string, and plain Guid and int keys. Each ArtikelItem holds its already
 * booked entries as BuchungItem objects. Properties with backing fields call RaisePropertyChanged
 * with their own name on every set. Plain auto-properties don't, so changes to those are not
 * announced through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace WelriNia.Mobile.Models
{
    public class classArtikel: classWPFPropertyChanged
    {
        /// <summary>
        /// Has the same members as classBon.ArtikelItem except the two colour strings, yet it is a
        /// separate type, so an instance of one can't be passed where the other is expected.
        /// </summary>
        public class ArtikelItem: classWPFPropertyChanged
        {
            public System.Guid Artikel_ID { get; set; }
            public bool In_Umsatz { get; set; }
            /// <summary>
            /// Nullable, so an unset tax rate stays distinct from a rate of 0.
            /// </summary>
            public decimal? Mehrwertsteuer { get; set; }
            public decimal? Mehrwertsteuer_Verringert { get; set; }
            public decimal Preis { get; set; }

            //***********************************UI****************************************
            public string Bezeichnung { get; set; }
            public string Info { get; set; }
            public int Nummer { get; set; }
            public bool Bemerkung_Pflicht { get; set; }

            private int _Gesamtmenge;
            /// <summary>
            /// Both totals are only stored as set; nothing here derives them from
            /// List_Gebuchte_Artikel, so code that edits that list must update them too.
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
            /// Null until assigned, and as a List&lt;T&gt; it raises no change events when items
            /// are added or removed.
            /// </summary>
            public List<BuchungItem> List_Gebuchte_Artikel { get; set; }
        }

        /// <summary>
        /// Every property except the comment list announces its change on set.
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
            public List<MobileInterfaces.classBemerkung> List_Gebuchte_Bemerkungen { get; set; }
        }

       

        private string _Bild;
        private ObservableCollection<ArtikelItem> _List_Artikel;
        private ArtikelItem _Aktuelles_ArtikelItem;
        /// <summary>
        /// These four keys are plain auto-properties and announce no changes.
        /// </summary>
        public System.Guid Artikelgruppe_ID { get; set; }
        public System.Guid Tisch_ID { get; set; }
        public System.Guid Gang_ID { get; set; }
        public int Gast { get; set; }

        public string Bild
        {
            get { return _Bild; }
            set { _Bild = value; RaisePropertyChanged("Bild"); }
        }
        /// <summary>
        /// The setter only announces replacing the whole collection; item adds and removes are
        /// reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ArtikelItem> List_Artikel
        {
            get { return _List_Artikel; }
            set { _List_Artikel = value; RaisePropertyChanged("List_Artikel"); }
        }
        public ArtikelItem Aktuelles_ArtikelItem
        {
            get { return _Aktuelles_ArtikelItem; }
            set { _Aktuelles_ArtikelItem = value; RaisePropertyChanged("Aktuelles_ArtikelItem"); }
        }
    }
}
