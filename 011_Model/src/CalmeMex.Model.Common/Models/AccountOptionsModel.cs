/*
 * Holds per-account option flags and a custom vault URL, which has its own separate enabled flag.
 */
namespace CalmeMex.Model.Common.Models
{
    public class AccountOptionsModel
    {
        public bool SharingAllowed { get; set; }
        public string CustomVaultTargetURL { get; set; }
        public bool CustomVaultTargetURLEnabled { get; set; }
        public bool AllowADLogin { get; set; }
    }
}
