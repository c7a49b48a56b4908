/*
 * Finds the one job schedule record that matches a given job id and the workflow's primary record,
 * and returns it to the workflow as an output reference. GetRelatedJobScheduleForSingleEntity
 * builds an organization service for the running user and passes it through the Repository base
 * into JobScheduleRepository. It then asks the repository for the record that matches the JobId
 * input and the primary record id. No match gives a null output, one match gives its reference,
 * and more than one stops the workflow with an exception.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System;
using Microsoft.Xrm.Sdk.Workflow;
using System.Activities;

namespace Lorvetro.timeSys.Workflow.GetRelatedJobSchedul
{
    public class JobScheduleRepository : Repository
    {
        public JobScheduleRepository(IOrganizationService service) : base(service) { }
        /// <summary>
        /// Filters on both lorvetro_jobid and lorvetro_entityid, and compares the guid in its
        /// string form, so the entity id column is queried as text. It returns null for no match
        /// and the record for exactly one match, and throws when the job id and entity pair matches
        /// more than one record.
        /// </summary>
        public Entity GetJobScheduleEntity(string jobId , Guid singleEntityId)
        {
            try
            {
                QueryExpression jobScheduleQuery = new QueryExpression
                {
                    EntityName = "lorvetro_jobschedule",
                    ColumnSet = new ColumnSet(true),
                    Criteria =
                    {
                        Conditions =
                        {
                            new ConditionExpression("lorvetro_jobid",ConditionOperator.Equal , jobId),
                            new ConditionExpression("lorvetro_entityid",ConditionOperator.Equal,singleEntityId.ToString()),

                        }
                    }
                };
                // All columns are fetched with ColumnSet(true), although the caller only turns the
                // result into a reference.
                DataCollection<Entity> jobScheduls = Service.RetrieveMultiple(jobScheduleQuery).Entities;
                if (jobScheduls.Count == 0)
                    return null;
                else if (jobScheduls.Count == 1)
                    return jobScheduls[0];
                else if (jobScheduls.Count > 1)
                    throw new Exception("بروی این موجودی چندین جاب با شناسه وارد شده وجود دارد، نباید جاب های این موجودی دارای شناسه جاب تکراری باشند");
                else throw new Exception();
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a new Exception whose message holds this method's
                // name followed by the original message, and that includes the duplicate-match
                // exception thrown above. The original exception object is not attached.
                throw new Exception("Exception Occurs in ReturnRelatedJobSchedul Workflow Step in GetJobScheduleEntity Method, Error Message : " + ex.Message); ;
            }

        }
    }

    /// <summary>
    /// Holds the organization service that derived repositories query through. Only the constructor
    /// sets it.
    /// </summary>
    public class Repository
    {
        protected IOrganizationService Service { get; set; }
        public Repository(IOrganizationService service)
        {
            Service = service;
        }
    }

    public class GetRelatedJobScheduleForSingleEntity : CodeActivity
    {
        /// <summary>
        /// Job Id
        /// </summary>
        [Input("JobId"), RequiredArgument]
        public InArgument<string> JobId { get; set; }

        [Output("Job Schedule")]
        [ReferenceTarget("lorvetro_jobschedule")]
        public OutArgument<EntityReference> JobSchedule { get; set; }

        private IOrganizationService Service { get; set; }
        protected override void Execute(CodeActivityContext executionContext)
        {
            // Setup the workflow context.
            var context = executionContext.GetExtension<IWorkflowContext>();
            if (context == null)
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");

            // Grab an organization service reference.
            var serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);
            Service = service;

            string jobId = JobId.Get(executionContext);
            // The record the workflow runs on supplies the entity id, and the job id comes from
            // the required input.
            Guid singleEntityId = context.PrimaryEntityId;
            var repo = new JobScheduleRepository(Service);
            Entity jobSchedule = repo.GetJobScheduleEntity(jobId, singleEntityId);
            // When nothing matched, an explicit null is written, so later steps see an empty
            // reference in the output.
            if (jobSchedule != null)
                JobSchedule.Set(executionContext, jobSchedule.ToEntityReference());
            else
                JobSchedule.Set(executionContext, null);

        }
    }
}
