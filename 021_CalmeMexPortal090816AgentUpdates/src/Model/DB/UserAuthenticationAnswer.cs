/*
 * One answer given in an AuthenticationSessionStep, linked to the UserAuthenticationKnownAnswer it
 * relates to. IsCorrect holds the outcome of that answer.
 */
using System;

namespace CalmeMex.Model.DB
{
    public class UserAuthenticationAnswer
    {
        public int UserAuthenticationAnswerId { get; set; }
        /// <summary>
        /// IsCorrect is a plain bool, so a row cannot record an unknown result.
        /// </summary>
        public bool IsCorrect { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
        public int AuthenticationSessionStepId { get; set; }
        public int UserAuthenticationKnownAnswerId { get; set; }

        public virtual UserAuthenticationKnownAnswer UserAuthenticationKnownAnswer { get; set; }
        public virtual AuthenticationSessionStep AuthenticationSessionStep { get; set; }
    }
}
