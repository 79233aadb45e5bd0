/*
 * Contract for logging a user on, either through a LogonService or by user name, and for
 * initialising that user's pass phrase and keys.
 */
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;

namespace CalmeMex.Desktop.Service.Interfaces
{
    public interface ILogonProvider
    {
        /// <summary>
        /// Nullable, so it has a third state besides true and false.
        /// </summary>
        bool? Online { get; set; }

        Task<DesktopUserContext> Logon(LogonService logonService);
        Task<DesktopUserContext> Logon(string userName);

        Task<ApiBaseResponse> InitialiseUserPassPhraseAsync(DesktopUserContext loginResult);
        Task<ApiBaseResponse> InitialiseUserAesSaltAndRsaKeys(DesktopUserContext userContext);
        Task<ApiBaseResponse<PartyKeyCreationResultPayload>> InitialiseUserPersonKeyAsync(PartyKeyCreationRequestPayload partyKeyPayload);
        Task GetUsersPersonKeyBookmarkKeyAsync();
    }
}
