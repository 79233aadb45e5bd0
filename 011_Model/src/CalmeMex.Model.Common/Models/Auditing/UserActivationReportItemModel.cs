/*
 * Display form of an activation report entry. Email and password flags are held as text rather
 * than nullable booleans, and a DaysActive count sits alongside the dates and the login total.
 */
using System;

namespace CalmeMex.Model.Common.Models.Auditing
{
    public class UserActivationReportItemModel
    {
        public string Username { get; set; }
        public string EmailValidated { get; set; }
        public string PasswordSet { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime? DateActivated { get; set; }
        public DateTime? DateFirstActivationEmailSent { get; set; }
        public DateTime? DateLastActivationEmailSent { get; set; }
        public int DaysActive { get; set; }
        public int TotalLogins { get; set; }
    }
}
