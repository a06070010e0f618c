/*
 * Appointment or class entry that combines timing, trainer, location, capacity and booking state,
 * with trainer and class images held as raw bytes.
 */
using System;
using System.Collections.Generic;

namespace ZensaLin.Models
{
    public class SqlAppointment
    {
        public int SqlAppointmentId { get; set; }
        public string Subject { get; set; }
        public string EmployeeName { get; set; }
        public string TotalPrice { get; set; }
        /// <summary>
        /// Start and End are DateTime values, while Date is a separate string that nothing here
        /// keeps in step with them.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int ClassCapacity { get; set; }
        public string AppointmentType { get; set; }
        public string Stad { get; set; }
        public string FullName { get; set; }
        public bool ControlEnabled { get; set; }
        public string statusName { get; set; }
        public string Date { get; set; }
        public string TrainerInfo { get; set; }
        public byte[] TrainerImage { get; set; }
        public string AppointmentID { get; set; }
        public string Gender { get; set; }
        public bool BtnStatus { get; set; }
        public string Location { get; set; }
        public string IdLocation { get; set; }
        public bool CancelBtn { get; set; }
        /// <summary>
        /// Nullable but starts at 0, so it is null only if explicitly set to null.
        /// </summary>
        public int? ClassAttendeesNumber { get; set; } = 0;
        public bool IsPlaceBook { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<int> RemainingPlaces { get; set; }
        public bool IsBookedByUser { get; set; }
        public byte[] ClassImage { get; set; }
    }
}
