/*
 * Holds two-level table plan data: an observable list of TischplanItem entries, each holding an
 * observable list of TischItem entries, plus the selected TischplanItem. Only the two lists and
 * the selection announce changes; each TischItem is a plain data record.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelriNia.Mobile.Models
{
    public class classTischplan: classWPFPropertyChanged
    {
        public class TischplanItem: classWPFPropertyChanged
        {
            private ObservableCollection<TischItem> _List_Tische;
            public System.Guid Id { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Kept alongside the Guid Id as a separate string, and nothing here keeps the two in
            /// sync.
            /// </summary>
            public string sId { get; set; }

            public ObservableCollection<TischItem> List_Tische
            {
                get { return _List_Tische; }
                set { _List_Tische = value; RaisePropertyChanged("List_Tische"); }
            }
        }
        public class TischItem: classWPFPropertyChanged
        {
            public System.Guid Id { get; set; }
            public string Nummer { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Letzte_Buchung and Saldo are strings, so no date or amount arithmetic is done on
            /// them here.
            /// </summary>
            public string Letzte_Buchung { get; set; }
            public string Saldo { get; set; }
            public string Hintergrundfarbe { get; set; }
            public string Schriftfarbe { get; set; }
            /// <summary>
            /// Stores the employee as a Guid key, not as a name or an object.
            /// </summary>
            public System.Guid Mitarbeiter { get; set; }
            /// <summary>
            /// Plain List&lt;T&gt; without change notification.
            /// </summary>
            public List<MobileInterfaces.GastDTO> List_Gaeste { get; set; }
        }
        private ObservableCollection<TischplanItem> _List_Tischplan;
        private TischplanItem _Aktuelles_TischplanItem;

        public ObservableCollection<TischplanItem> List_Tischplan
        {
            get { return _List_Tischplan; }
            set { _List_Tischplan = value; RaisePropertyChanged("List_Tischplan"); }
        }
        public TischplanItem Aktuelles_TischplanItem
        {
            get { return _Aktuelles_TischplanItem; }
            set { _Aktuelles_TischplanItem = value; RaisePropertyChanged("Aktuelles_TischplanItem"); }
        }
    }
}
