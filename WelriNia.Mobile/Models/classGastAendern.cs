/*
 * Holds an int Gast for one Tisch_ID and Tisch; only Gast announces its changes on set.
 */
namespace WelriNia.Mobile.Models
{
    public class classGastAendern: classWPFPropertyChanged
    {
        public System.Guid Tisch_ID { get; set; }
        public string Tisch { get; set; }
        private int _Gast;
        public int Gast
        {
            get { return _Gast; }
            set { _Gast = value; RaisePropertyChanged("Gast"); }
        }
    }
}
