/*
 * Holds one row of a user activation report: who the user is, their status, and the dates and
 * counts of activation emails, logins and validation steps. The nullable flags and dates can be
 * left unset, unlike DateAdded, UserStatusId and TotalLogins.
 */
using System;

namespace CalmeMex.Model.Common.Models.Account
{
    public class UserActivationReportRowModel
    {
        public string AccountName { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public int UserStatusId { get; set; }
        public DateTime DateAdded { get; set; }
        public bool? EmailValidated { get; set; }
        public bool? PasswordSet { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime? DateActivated { get; set; }
        public DateTime? DateFirstActivationEmailSent { get; set; }
        public DateTime? DateLastActivationEmailSent { get; set; }
        public int TotalLogins { get; set; }
    }
}
