using System;
using System.Linq;

namespace CalmeMex.Model.Common
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The highest single flag that the value's [Flags] enum defines, so that Max * 2 - 1 sets every flag
        /// </summary>
        public static int Max(this Enum value)
        {
            return Enum.GetValues(value.GetType()).Cast<object>()
                .Select(Convert.ToInt32)
                .Where(flag => flag > 0 && (flag & (flag - 1)) == 0)
                .Max();
        }
    }
}
