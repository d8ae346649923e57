/*
 * Holds a list of GaesteDTO entries and the selected one, both announcing changes on set.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;


namespace WelriNia.Mobile.Models
{
    public class classZimmerGast: classWPFPropertyChanged
    {
        /// <summary>
        /// GaesteDTO is a different type from the GastDTO used in classGastAuswahl, and in-place
        /// edits of this list raise no event.
        /// </summary>
        private List<GaesteDTO> _List_Gaeste;
        private GaesteDTO _Aktueller_Gast;

        public List<GaesteDTO> List_Gaeste
        {
            get { return _List_Gaeste; }
            set { _List_Gaeste = value; RaisePropertyChanged("List_Gaeste"); }
        }
        public GaesteDTO Aktueller_Gast
        {
            get { return _Aktueller_Gast; }
            set { _Aktueller_Gast = value; RaisePropertyChanged("Aktueller_Gast"); }
        }
    }
}
