/*
 * Names a system user and a target status id, with a flag that reports whether the update
 * succeeded.
 */
namespace CalmeMex.Model.Common.V3Api.SystemUser
{
    public class UpdateSystemUserStatusModel
    {
        public int SystemUserId { get; set; }
        public int SystemUserStatusId { get; set; }
        public bool Successful { get; set; }
    }
}
