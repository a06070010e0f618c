// Stand-in for Telerik UI for Xamarin's RadCalendar, which NuGet does not serve here: only the
// members the app calls. The phone stand-in draws it and picks its days.
using System;
using System.Collections;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; }
    }
}

namespace Telerik.XamarinForms.Input
{
    public enum DisplayMode
    {
        Inline,
        HorizontalAndVertical
    }

    /// <summary>
    /// An entry the calendar marks on its day.
    /// </summary>
    public interface IAppointment
    {
        DateTime StartDate { get; }
        string Title { get; }
    }

    public class RadCalendar : View
    {
        private DateTime? _selectedDate;

        public event EventHandler<ValueChangedEventArgs<object>> SelectionChanged;

        public DateTime MinDate { get; set; } = DateTime.MinValue;
        public IEnumerable AppointmentsSource { get; set; }
        public Color GridLinesColor { get; set; }
        public double GridLinesWidth { get; set; }
        public DisplayMode GridLinesDisplayMode { get; set; }

        /// <summary>
        /// A date before MinDate is not taken; a change raises SelectionChanged.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                if (value < MinDate || value == _selectedDate)
                {
                    return;
                }
                _selectedDate = value;
                SelectionChanged?.Invoke(this, new ValueChangedEventArgs<object>(value));
            }
        }
    }
}
