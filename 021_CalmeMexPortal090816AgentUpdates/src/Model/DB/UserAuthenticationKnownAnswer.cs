/*
 * Stored answer for one account authentication question, owned by a UserSecureAuthentication. Each
 * answer given later refers back to it through UserAuthenticationAnswers.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.DB
{
    public class UserAuthenticationKnownAnswer
    {
        /// <summary>
        /// The answers collection starts as an empty HashSet, so new instances can collect answers
        /// without a null check.
        /// </summary>
        public UserAuthenticationKnownAnswer()
        {
            UserAuthenticationAnswers = new HashSet<UserAuthenticationAnswer>();
        }

        public int UserAuthenticationKnownAnswerId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        /// <summary>
        /// Both hash strings are plain properties that this class never computes, so the code that
        /// writes a row must set both.
        /// </summary>
        public string KnownAnswerHashCS { get; set; }
        public string KnownAnswerHashCI { get; set; }
        public int AccountAuthenticationQuestionId { get; set; }
        public int UserSecureAuthenticationId { get; set; }

        public virtual ICollection<UserAuthenticationAnswer> UserAuthenticationAnswers { get; set; }
        public virtual UserSecureAuthentication UserSecureAuthentication { get; set; }
        public virtual AccountAuthenticationQuestion AccountAuthenticationQuestion { get; set; }
    }
}
