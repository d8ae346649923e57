/*
 * Holds a single ServerAdresse string that announces each change through RaisePropertyChanged.
 */
namespace WelriNia.Mobile.Models
{
    public class classServerAdresse: classWPFPropertyChanged
    {
        private string _ServerAdresse;
        public string ServerAdresse
        {
            get { return _ServerAdresse; }
            set { _ServerAdresse = value; RaisePropertyChanged("ServerAdresse"); }
        }
    }
}
