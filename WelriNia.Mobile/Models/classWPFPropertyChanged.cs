using System.ComponentModel;

namespace WelriNia.Mobile
{
    public class classWPFPropertyChanged: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name must match the property exactly, or bindings ignore it.
        /// </summary>
        public void RaisePropertyChanged(string sPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
