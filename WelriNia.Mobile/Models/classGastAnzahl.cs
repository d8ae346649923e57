/*
 * Holds an int Anzahl for one Tisch_ID and Tisch, and only Anzahl announces changes. There is no
 * range check, so 0 or negative values are stored as given.
 */
namespace WelriNia.Mobile.Models
{
    public class classGastAnzahl: classWPFPropertyChanged
    {
        public System.Guid Tisch_ID { get; set; }
        public string Tisch { get; set; }

        private int _Anzahl;
        public int Anzahl
        {
            get { return _Anzahl; }
            set { _Anzahl = value; RaisePropertyChanged("Anzahl"); }
        }
    }
}
