/*
 * Telerik RadCalendar subclass with no added members, so it can be told apart by type.
 */
using Telerik.XamarinForms.Input;

namespace ZensaLin.Helpers
{
    public class CustomCalendar : RadCalendar
    {
    }
}
