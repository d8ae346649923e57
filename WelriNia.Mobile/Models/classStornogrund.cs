/*
 * Holds a list of StornogrundDTO entries and the selected one, plus an article name as plain text;
 * the list and the selection announce changes on set.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;


namespace WelriNia.Mobile.Models
{
    public class classStornogrund: classWPFPropertyChanged
    {
        private List<StornogrundDTO> _List_Stornogruende;
        private StornogrundDTO _Aktueller_Stornogrund;

        public string Artikel { get; set; }

        public List<StornogrundDTO> List_Stornogruende
        {
            get { return _List_Stornogruende; }
            set { _List_Stornogruende = value; RaisePropertyChanged("List_Stornogruende"); }
        }
        /// <summary>
        /// Null until chosen, and nothing here requires it to be one of the entries in
        /// List_Stornogruende.
        /// </summary>
        public StornogrundDTO Aktueller_Stornogrund
        {
            get { return _Aktueller_Stornogrund; }
            set { _Aktueller_Stornogrund = value; RaisePropertyChanged("Aktueller_Stornogrund"); }
        }
    }
}
