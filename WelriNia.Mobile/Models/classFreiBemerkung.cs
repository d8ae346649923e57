/*
 * Holds a free-text comment for one article; only Bemerkung announces changes, while Artikel_ID
 * and Artikel are plain.
 */
namespace WelriNia.Mobile.Models
{
    public class classFreiBemerkung: classWPFPropertyChanged
    {
        public System.Guid Artikel_ID { get; set; }
        public string Artikel { get; set; }

        private string _Bemerkung;
        public string Bemerkung
        {
            get { return _Bemerkung; }
            set { _Bemerkung = value; RaisePropertyChanged("Bemerkung"); }
        }
    }
}
