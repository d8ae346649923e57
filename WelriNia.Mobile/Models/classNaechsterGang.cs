/*
 * Holds a list of GangDTO entries and one selected Gang for a Tisch_ID and Tisch; the list and the
 * selection announce changes, the table fields do not.
 */
using WelriNia.MobileInterfaces;
using System.Collections.Generic;


namespace WelriNia.Mobile.Models
{
    public class classNaechsterGang: classWPFPropertyChanged
    {
        private GangDTO _Gang;
        private List<GangDTO> _List_Gaenge;

        public System.Guid Tisch_ID { get; set; }
        public string Tisch { get; set; }

        public GangDTO Gang
        {
            get { return _Gang; }
            set { _Gang = value; RaisePropertyChanged("Gang"); }
        }
        /// <summary>
        /// In-place edits of this List&lt;T&gt; raise no event.
        /// </summary>
        public List<GangDTO> List_Gaenge
        {
            get { return _List_Gaenge; }
            set { _List_Gaenge = value; RaisePropertyChanged("List_Gaenge"); }
        }
    }
}
