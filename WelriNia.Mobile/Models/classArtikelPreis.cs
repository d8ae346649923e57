/*
 * Editable price record for one article, holding a string Verkaufspreis1 and a decimal
 * Verkaufspreis plus a quantity, each of which announces changes on set; the article ID and name
 * do not.
 */
namespace WelriNia.Mobile.Models
{
    public class classArtikelPreis: classWPFPropertyChanged
    {
        public System.Guid Artikel_ID { get; set; }
        public string Artikel { get; set; }

        /// <summary>
        /// Kept apart from Verkaufspreis; setting one never updates the other.
        /// </summary>
        private string _Verkaufspreis1;
        public string Verkaufspreis1
        {
            get { return _Verkaufspreis1; }
            set { _Verkaufspreis1 = value; RaisePropertyChanged("Verkaufspreis1"); }
        }
        private decimal _Verkaufspreis;
        public decimal Verkaufspreis
        {
            get { return _Verkaufspreis; }
            set { _Verkaufspreis = value; RaisePropertyChanged("Verkaufspreis"); }
        }
        private int _Verkaufsmenge;
        public int Verkaufsmenge
        {
            get { return _Verkaufsmenge; }
            set { _Verkaufsmenge = value; RaisePropertyChanged("Verkaufsmenge"); }
        }
    }
}
