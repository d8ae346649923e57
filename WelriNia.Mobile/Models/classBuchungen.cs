/*
 * Empty class that inherits the change notification base and adds no members.
 */
namespace WelriNia.Mobile.Models
{
    public class classBuchungen: classWPFPropertyChanged
    {
    }
}
