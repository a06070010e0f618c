using System;
using Telerik.XamarinForms.Input;

namespace ZensaLin.Models
{
    /// <summary>
    /// Calendar entry for a class or a PT session; the calendar marks its day by StartDate.
    /// </summary>
    public class Appointment : IAppointment
    {
        public DateTime StartDate { get; set; }
        public string Title { get; set; }
    }
}
