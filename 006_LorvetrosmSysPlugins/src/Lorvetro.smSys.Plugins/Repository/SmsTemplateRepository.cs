/*
 * Service-based repository typed to SmsTemplateEntity, inheriting typed retrieval, update and
 * state changes.
 */
using Lorvetro.smSys.Plugins.Model;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class SmsTemplateRepository : EntityRepository<SmsTemplateEntity>
    {
        public SmsTemplateRepository(IOrganizationService currentService) : base(currentService)
        {
        }
    }
}
