/*
 * Holds a list of GastDTO entries with a selected one and a table name; replacing the list or
 * changing the selection is announced on set.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;


namespace WelriNia.Mobile.Models
{
    public class classGastAuswahl: classWPFPropertyChanged
    {
        /// <summary>
        /// A List&lt;T&gt;, so items added to it in place raise no event.
        /// </summary>
        private List<GastDTO> _List_Gaeste;
        private GastDTO _Aktueller_Gast;
        public string Tisch { get; set; }

        public List<GastDTO> List_Gaeste
        {
            get { return _List_Gaeste; }
            set { _List_Gaeste = value; RaisePropertyChanged("List_Gaeste"); }
        }
        public GastDTO Aktueller_Gast
        {
            get { return _Aktueller_Gast; }
            set { _Aktueller_Gast = value; RaisePropertyChanged("Aktueller_Gast"); }
        }
    }
}
