/*
 * Holds the comment options for one article as an observable list of BemerkungItem entries with
 * one selected item. Each item carries a Zugeordnet flag that notifies on set.
 */
using System.Collections.ObjectModel;

namespace WelriNia.Mobile.Models
{
    public class classBemerkungen: classWPFPropertyChanged
    {
        public class BemerkungItem: classWPFPropertyChanged
        {
            public System.Guid Guid_Bemerkung { get; set; }

            private string _sBezeichnung;
            public string sBezeichnung
            {
                get { return _sBezeichnung; }
                set { _sBezeichnung = value; RaisePropertyChanged("sBezeichnung"); }
            }

            /// <summary>
            /// Plain auto-property, so a changed surcharge or discount raises no notification,
            /// unlike sBezeichnung and Zugeordnet.
            /// </summary>
            public decimal dZuschlag_Abschlag { get; set; }

            private bool _Zugeordnet;
            /// <summary>
            /// Stored per item and not tied to Aktuelles_BemerkungItem, so several items can be
            /// true at once.
            /// </summary>
            public bool Zugeordnet
            {
                get { return _Zugeordnet; }
                set { _Zugeordnet = value; RaisePropertyChanged("Zugeordnet"); }
            }
        }

        public System.Guid Artikel_ID { get; set; }
        public string Artikel { get; set; }

        private ObservableCollection<BemerkungItem> _List_Bemerkungen;
        /// <summary>
        /// ObservableCollection reports item adds and removes itself; this setter only announces
        /// that the whole list was replaced.
        /// </summary>
        public ObservableCollection<BemerkungItem> List_Bemerkungen
        {
            get { return _List_Bemerkungen; }
            set { _List_Bemerkungen = value; RaisePropertyChanged("List_Bemerkungen"); }
        }
        private BemerkungItem _Aktuelles_BemerkungItem;
        public BemerkungItem Aktuelles_BemerkungItem
        {
            get { return _Aktuelles_BemerkungItem; }
            set { _Aktuelles_BemerkungItem = value; RaisePropertyChanged("Aktuelles_BemerkungItem"); }
        }
    }
}
