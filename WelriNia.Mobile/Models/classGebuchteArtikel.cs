/*
 * Holds the booked entries for one article as an observable collection of GebuchteArtikel with one
 * selected entry; both announce replacement on set, while the article ID and name do not.
 */
using System.Collections.ObjectModel;

namespace WelriNia.Mobile.Models
{
    public class classGebuchteArtikel: classWPFPropertyChanged
    {
        public System.Guid Artikel_ID { get; set; }
        public string Artikel { get; set; }
        /// <summary>
        /// Null until assigned; once set, the collection reports its own item adds and removes.
        /// </summary>
        private ObservableCollection<WelriNia.Mobile.classKlassen.GebuchteArtikel> _List_Gebuchte_Artikel;
        private WelriNia.Mobile.classKlassen.GebuchteArtikel _Aktuelles_BuchungItem;

        public ObservableCollection<WelriNia.Mobile.classKlassen.GebuchteArtikel> List_Gebuchte_Artikel
        {
            get { return _List_Gebuchte_Artikel; }
            set { _List_Gebuchte_Artikel = value; RaisePropertyChanged("List_Gebuchte_Artikel"); }
        }
        public WelriNia.Mobile.classKlassen.GebuchteArtikel Aktuelles_BuchungItem
        {
            get { return _Aktuelles_BuchungItem; }
            set { _Aktuelles_BuchungItem = value; RaisePropertyChanged("Aktuelles_BuchungItem"); }
        }
    }
}
