/*
 * Holds positions for one Tisch_ID and Gast: each SeparierenItem pairs a MengeVon with a MengeAuf,
 * and the class holds matching Summe_Von and Summe_Auf totals along with an observable list and a
 * selected item. Quantities and totals announce changes on set. The item's price, name, number and
 * comment text do not.
 */
using WelriNia.MobileInterfaces;
using System.Collections.ObjectModel;


namespace WelriNia.Mobile.Models
{
    public class classTischSeparieren: classWPFPropertyChanged
    {
        public class SeparierenItem: classWPFPropertyChanged
        {
            public System.Guid Artikel_ID { get; set; }
            public System.Guid Verkauf_ID { get; set; }
            private decimal _MengeVon;
            /// <summary>
            /// Decimal, unlike the int quantities of the booking classes, so fractional amounts can
            /// be stored.
            /// </summary>
            public decimal MengeVon
            {
                get { return _MengeVon; }
                set { _MengeVon = value; RaisePropertyChanged("MengeVon"); }
            }
            private decimal _MengeAuf;
            public decimal MengeAuf
            {
                get { return _MengeAuf; }
                set { _MengeAuf = value; RaisePropertyChanged("MengeAuf"); }
            }

            public decimal Preis { get; set; }
            public string Bezeichnung { get; set; }
            public int Nummer { get; set; }
            /// <summary>
            /// A single string here, not a list of comment objects as in the booking items.
            /// </summary>
            public string Bemerkungen { get; set; }
        }
        private ObservableCollection<SeparierenItem> _List_Positionen;
        public ObservableCollection<SeparierenItem> List_Positionen
        {
            get { return _List_Positionen; }
            set { _List_Positionen = value; RaisePropertyChanged("List_Positionen"); }
        }
        private SeparierenItem _Aktuelles_SeparierenItem;
        public SeparierenItem Aktuelles_SeparierenItem
        {
            get { return _Aktuelles_SeparierenItem; }
            set { _Aktuelles_SeparierenItem = value; RaisePropertyChanged("Aktuelles_SeparierenItem"); }
        }
        public System.Guid Tisch_ID { get; set; }
        public int Gast { get; set; }
        public string Tisch { get; set; }
        private decimal _Summe_Von;
        /// <summary>
        /// Both sums are stored as set; nothing here recomputes them when an item's MengeVon or
        /// MengeAuf changes.
        /// </summary>
        public decimal Summe_Von
        {
            get { return _Summe_Von; }
            set { _Summe_Von = value; RaisePropertyChanged("Summe_Von"); }
        }
        private decimal _Summe_Auf;
        public decimal Summe_Auf
        {
            get { return _Summe_Auf; }
            set { _Summe_Auf = value; RaisePropertyChanged("Summe_Auf"); }
        }
    }
}
