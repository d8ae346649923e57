/*
 * Holds MitarbeiterDTO and KasseDTO lists with one selected entry of each; all four properties
 * announce their changes on set.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;

namespace WelriNia.Mobile.Models
{
    public class classLogin: classWPFPropertyChanged
    {
        private List<MitarbeiterDTO> _List_Mitarbeiter;
        private List<KasseDTO> _List_Kassen;
        private MitarbeiterDTO _Mitarbeiter;
        private KasseDTO _Kasse;

        /// <summary>
        /// A List&lt;T&gt;, so filling the existing list in place raises no event; assign a new
        /// list instead.
        /// </summary>
        public List<MitarbeiterDTO> List_Mitarbeiter
        {
            get { return _List_Mitarbeiter; }
            set { _List_Mitarbeiter = value; RaisePropertyChanged("List_Mitarbeiter"); }
        }

        public List<KasseDTO> List_Kassen
        {
            get { return _List_Kassen; }
            set { _List_Kassen = value; RaisePropertyChanged("List_Kassen"); }
        }

        /// <summary>
        /// Not tied to List_Mitarbeiter here, so an object that isn't in the list can be set.
        /// </summary>
        public MitarbeiterDTO Mitarbeiter
        {
            get { return _Mitarbeiter; }
            set { _Mitarbeiter = value; RaisePropertyChanged("Mitarbeiter"); }
        }

        public KasseDTO Kasse
        {
            get { return _Kasse; }
            set { _Kasse = value; RaisePropertyChanged("Kasse"); }
        }
    }
}
