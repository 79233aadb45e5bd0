/*
 * Keeps one user's authentication steps for an account and service and walks them by Order,
 * treating step id 0 as not started.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.Model.Common.Models
{
    public class UserAccountAuthenticationModel
    {
        public UserAccountAuthenticationModel()
        {
            Steps = new List<UserAccountAuthenticationStepModel>();
        }

        public int AccountId { get; set; }

        public int SystemUserId { get; set; }

        public int ServiceId { get; set; }

        public List<UserAccountAuthenticationStepModel> Steps { get; private set; }

        /// <summary>
        /// For id 0 returns the lowest-Order step, or null on an empty list because First throws
        /// and the catch returns null. Otherwise returns the next higher Order: with orders 1, 2,
        /// 3, the step at 2 gives 3 and the step at 3 gives null.
        /// </summary>
        public UserAccountAuthenticationStepModel GetNextStep(int currentStepId)
        {
            if (currentStepId != 0)
            {
                var currentStep = Steps.FirstOrDefault(x => x.StepId == currentStepId);
                return
                    Steps.Where(x => x.Order > currentStep.Order)
                         .OrderBy(x => x.Order)
                         .FirstOrDefault();
            }

            try
            {
                return
                    Steps.OrderBy(x => x.Order)
                         .First();
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// True when no step has a higher Order than the current one; id 0 always gives false.
        /// </summary>
        public bool AllStepsCompleted(int currentStepId)
        {
            if (currentStepId == 0) return false;

            var currentStep = Steps.First(x => x.StepId == currentStepId);

            return Steps.Any(x => x.Order > currentStep.Order) == false;
        }
    }
}
