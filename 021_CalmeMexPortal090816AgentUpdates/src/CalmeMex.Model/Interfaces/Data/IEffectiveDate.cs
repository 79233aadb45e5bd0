/*
 * A required start date paired with a nullable end date.
 */
using System;

namespace CalmeMex.Model.DB
{
    public interface IEffectiveDate
    {
        DateTime StartDate { get; }
        DateTime? EndDate { get; }
    }
}
