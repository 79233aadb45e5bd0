/*
 * Describes one authentication configuration of an account. It has a start date and an optional
 * end date, question-and-answer counts, failed-login limits and a lockout period. It also carries
 * the secure authentications of its users. The type checks below read UserAuthenticationTypeId
 * only. AdminAccountLoginSettingsModel uses them to sort its configurations.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class AdminAccountAuthenticationConfigurationModel
    {
		public int? AccountAuthenticationConfigurationId {get; set;}
		public DateTime StartDate {get; set;}
		public DateTime? EndDate {get; set;}
		public bool NewDeviceOnly {get; set;}
		public int? PresentationOrder {get; set;}
		public int UserAuthenticationTypeId { get; set; }
		public int? QANumberQuestionsToAnswer {get; set;}
		public int? QANumberQuestionsToPrefill {get; set;}
		public bool? QAIsCaseSensitive {get; set;}
		public int? LoginErrorMaxFailedAttempts {get; set;}
		public int? LoginErrorPeriodMins {get; set;}
		public int LockoutPeriodMins {get; set;}
		public int LoginErrorActionId {get; set;}
		public int? QANumberCorrectToPass {get; set;}
		public int AccountId { get; set; }
		/// <summary>
		/// True only when UserAuthenticationTypeId is exactly 100; any other id, including 101,
		/// gives false.
		/// </summary>
		public bool IsPassPhrase
		{
			get
			{
				return this.UserAuthenticationTypeId == 100;
			}
		}
		/// <summary>
		/// True only when UserAuthenticationTypeId is exactly 101, so at most one of the two type
		/// checks is true for a configuration.
		/// </summary>
		public bool IsGoogleAuthenticator
		{
			get
			{
				return this.UserAuthenticationTypeId == 101;
			}
		}
		public List<UserSecureAuthenticationModel> UserSecureAuthentications { get; set; }

        /// <summary>
        /// Starts the list empty so callers can add entries without a null check.
        /// </summary>
        public AdminAccountAuthenticationConfigurationModel()
        {
            UserSecureAuthentications = new List<UserSecureAuthenticationModel>();
        }
    }
} // end of namespace: CalmeMex.Model.Common.Models
