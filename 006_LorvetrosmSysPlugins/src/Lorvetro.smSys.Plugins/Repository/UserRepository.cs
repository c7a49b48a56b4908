/*
 * Finds the outgoing SMS line configured on a user record.
 */
using Microsoft.Xrm.Sdk;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Resources;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class UserRepository : EntityRepository<UserEntity>
    {
        public UserRepository(IOrganizationService currentService) : base(currentService)
        {
        }

        /// <summary>
        /// Returns null when the reference is null, points at another table, or the user has no
        /// OutgoingSmsLine. Otherwise it makes two retrieves: the user with all columns, then the
        /// line.
        /// </summary>
        public SmsLineEntity GetSenderOutgoingSmsLine(EntityReference userRef)
        {
            var smsLineRepo = new SmsLineRepository(service);
            if (userRef != null && userRef.LogicalName == PluginResource.User)
            {
                var user = GetEntityById(userRef);

                if (user.OutgoingSmsLine != null)
                {
                    return smsLineRepo.GetEntityById(user.OutgoingSmsLine);
                }
            }
            return null;
        }
    }
}
