namespace WelriNia.Mobile.Interfaces
{
    /// <summary>
    /// Implemented per platform and resolved through DependencyService in LoginPage.
    /// </summary>
    public interface IMyDevice
    {
        /// <summary>
        /// Die Geräte-ID, mit der sich das Gerät an der Kasse anmeldet
        /// </summary>
        string Get_IMEI();
    }
}
