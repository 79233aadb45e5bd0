/*
 * Serves data-set instance templates from a local cache through two web API actions, each
 * answering FETCH or POST. Both actions check LocalCacheEnabled first, open a LocalCache for the
 * length of one request, project the cached entities into API models and wrap them in an
 * ApiBaseResponse. The cached templates are split by whether AccountDataSetId has a value.
 * GetCompiledSystemExceptions returns the templates without one. GetAccountDataSetsAndTemplates
 * returns the templates with one, plus every cached data set with its elements. Any exception
 * while reading the cache yields a 500 response carrying whatever the response object held at that
 * point.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api.DataSet;
using DataElement = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.DataElement;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    /// <summary>
    /// Both actions are reached under this prefix, for example
    /// api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates.
    /// </summary>
    [RoutePrefix("api/v3/DataSetInstanceTemplate")]
    public class DataSetInstanceTemplateController : AbstractConfiguredController
    {
        /// <summary>
        /// The logger is static, so one instance is shared by every request this controller
        /// handles.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// The parameters are bound from the request body of a FETCH or POST, but this method never
        /// reads them. AllowAnonymous lets unauthenticated callers reach this action, unlike
        /// GetAccountDataSetsAndTemplates, which carries Authorize.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [AllowAnonymous]
        [Route("GetCompiledSystemExceptions")]
        public HttpResponseMessage GetCompiledSystemExceptions(
            [FromBody] RequestMessageBaseParameters<bool> parameters)
        {
            _logger.Debug("Entered GetCompiledSystemExceptions.");
            // The response is created before any check so that every exit path can return it,
            // including the disabled-cache and exception paths; Successful is set only after the
            // cache has been read.
            var response = new ApiBaseResponse<List<DataSetInstanceTemplateModel>>();

            // With the cache turned off the action still answers 200 OK, but no payload is
            // assigned and Successful is never set, so callers must inspect the body rather than
            // the status code.
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetCompiledSystemExceptions with a failure response because the cache isn't enabled.");

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

            try
            {
                // The cache is disposed at the end of this block, so every query over it must be
                // materialized with ToList inside the block.
                using (var localCache = new LocalCache())
                {
                    // Only templates with no AccountDataSetId are returned, and
                    // GetAccountDataSetsAndTemplates takes the ones that have it, so each cached
                    // template lands in exactly one of the two results. Child actions are kept
                    // only when ChildActionTypeId is 102, 103 or 104, while every element instance
                    // is kept. The Domain field is exposed as DomainName. The nested lists are
                    // built per template, so a template with no matching child actions gets an
                    // empty list rather than null.
                    response.Payload = localCache.DataSetInstanceTemplates
                        .Where(template => !template.AccountDataSetId.HasValue)
                        .Select(template => new DataSetInstanceTemplateModel
                        {
                            AccountDataSetId = template.AccountDataSetId,
                            AccountTemplateGroupCredentialId = template.AccountTemplateGroupCredentialId,
                            AllowVaultLaunch = template.AllowVaultLaunch,
                            CredentialsRequired = template.CredentialsRequired,
                            DataSetId = template.DataSetId,
                            DataSetInstanceTemplateId = template.DataSetInstanceTemplateId,
                            DataSetInstanceTemplateStatusId = template.DataSetInstanceTemplateStatusId,
                            Description = template.Description,
                            DomainName = template.Domain,
                            Name = template.Name,
                            ParentDataSetInstanceTemplateId = template.ParentDataSetInstanceTemplateId,
                            Permissions = template.Permissions,
                            ServiceId = template.ServiceId,
                            TemplateChildActions = template.TemplateChildActions
                                .Where(o => (o.ChildActionTypeId == 103
                                             || o.ChildActionTypeId == 104
                                             || o.ChildActionTypeId == 102))
                                .Select(tca => new TemplateChildActionModel
                                {
                                    AutoTypeExpression = tca.AutoTypeExpression,
                                    CaptionMatchRegexTemplate = tca.CaptionMatchRegexTemplate,
                                    CaptionTitle = tca.CaptionTitle,
                                    ChildActionTriggerId = tca.ChildActionTriggerId,
                                    ChildActionTypeId = tca.ChildActionTypeId,
                                    DataSetInstanceTemplateId = tca.DataSetInstanceTemplateId,
                                    Description = tca.Description,
                                    Name = tca.Name,
                                    ParentTemplateChildActionId = tca.ParentTemplateChildActionId,
                                    TemplateChildActionId = tca.TemplateChildActionId,
                                    URI = tca.URI
                                })
                                .ToList(),
                            TemplateElementInstances = template.TemplateElementInstances
                                .Select(tei => new TemplateElementInstanceModel
                                {
                                    DataElementId = tei.DataElementId,
                                    DataSetInstanceTemplateId = tei.DataSetInstanceTemplateId,
                                    FloatValue = tei.FloatValue,
                                    IntValue = tei.IntValue,
                                    TemplateElementInstanceId = tei.TemplateElementInstanceId,
                                    Value = tei.Value
                                })
                                .ToList(),
                            TemplateStatusId = template.TemplateStatusId,
                            TemplateTypeId = template.TemplateTypeId
                        })
                        .ToList();

                    // This line is reached only if the whole projection above completed; an
                    // exception thrown while enumerating skips it and falls to the catch.
                    response.Successful = true;
                }

                // On this path Successful has just been set to true, so the message reads success.
                _logger.Debug(string.Format("Left GetCompiledSystemExceptions with a {0} response.",
                    response.Successful ? "success" : "failure"));

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                // The catch takes any exception and logs only this fixed message. The response
                // goes back with 500 Internal Server Error, possibly with its payload unassigned
                // and Successful unset.
                _logger.Debug("Left GetCompiledSystemExceptions with a failure response.");

                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }

        /// <summary>
        /// This action requires an authorized caller. Its verbs and body binding match
        /// GetCompiledSystemExceptions, and again the bound parameters are not read.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetAccountDataSetsAndTemplates")]
        public HttpResponseMessage GetAccountDataSetsAndTemplates([FromBody] RequestMessageBaseParameters parameters)
        {
            _logger.Debug("Entered GetAccountDataSetsAndTemplates.");
            var response = new ApiBaseResponse<AccountDataSetsAndTemplatesResponse>();

            // The cache-disabled case behaves as in the other action: 200 OK with an unpopulated
            // response.
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetAccountDataSetsAndTemplates with a failure response because the cache isn't enabled.");

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

            try
            {
                using (var localCache = new LocalCache())
                {
                    // This builds a deferred query, so nothing runs until the ToList calls in the
                    // payload below. Each data set gets the elements whose DataSetId equals its
                    // own, and a set with no elements gets an empty list. IsEncrypted is nullable
                    // in the cache and collapses to a bool: null gives false, true gives true and
                    // false gives false.
                    var dataSets = localCache.DataSets
                        .Select(set => new DataSetModel
                        {
                            DataSetId = set.DataSetId,
                            DataElements = localCache.DataElements
                                .Where(o => o.DataSetId == set.DataSetId)
                                .Select(o => new DataElementModel
                                {
                                    DataElementId = o.DataElementId,
                                    DataElementTypeId = o.DataElementTypeId,
                                    Description = o.Description,
                                    DisplayOrder = o.DisplayOrder,
                                    IsEncrypted = o.IsEncrypted.HasValue && o.IsEncrypted.Value,
                                    Name = o.Name
                                })
                                .ToList(),
                            Description = set.Description,
                            DataSetName = set.Name
                        });

                    // This query is also deferred. It keeps only templates that have an
                    // AccountDataSetId. Unlike GetCompiledSystemExceptions, it copies every child
                    // action whatever its ChildActionTypeId.
                    var dataSetInstanceTemplates = localCache.DataSetInstanceTemplates
                        .Where(template => template.AccountDataSetId.HasValue)
                        .Select(template => new DataSetInstanceTemplateModel
                        {
                            AccountDataSetId = template.AccountDataSetId,
                            AccountTemplateGroupCredentialId = template.AccountTemplateGroupCredentialId,
                            AllowVaultLaunch = template.AllowVaultLaunch,
                            CredentialsRequired = template.CredentialsRequired,
                            DataSetId = template.DataSetId,
                            DataSetInstanceTemplateId = template.DataSetInstanceTemplateId,
                            DataSetInstanceTemplateStatusId = template.DataSetInstanceTemplateStatusId,
                            Description = template.Description,
                            DomainName = template.Domain,
                            Name = template.Name,
                            ParentDataSetInstanceTemplateId = template.ParentDataSetInstanceTemplateId,
                            Permissions = template.Permissions,
                            ServiceId = template.ServiceId,
                            TemplateChildActions = template.TemplateChildActions
                                .Select(tca => new TemplateChildActionModel
                                {
                                    AutoTypeExpression = tca.AutoTypeExpression,
                                    CaptionMatchRegexTemplate = tca.CaptionMatchRegexTemplate,
                                    CaptionTitle = tca.CaptionTitle,
                                    ChildActionTriggerId = tca.ChildActionTriggerId,
                                    ChildActionTypeId = tca.ChildActionTypeId,
                                    DataSetInstanceTemplateId = tca.DataSetInstanceTemplateId,
                                    Description = tca.Description,
                                    Name = tca.Name,
                                    ParentTemplateChildActionId = tca.ParentTemplateChildActionId,
                                    TemplateChildActionId = tca.TemplateChildActionId,
                                    URI = tca.URI
                                })
                                .ToList(),
                            TemplateElementInstances = template.TemplateElementInstances
                                .Select(tei => new TemplateElementInstanceModel
                                {
                                    DataElementId = tei.DataElementId,
                                    DataSetInstanceTemplateId = tei.DataSetInstanceTemplateId,
                                    FloatValue = tei.FloatValue,
                                    IntValue = tei.IntValue,
                                    TemplateElementInstanceId = tei.TemplateElementInstanceId,
                                    Value = tei.Value
                                })
                                .ToList(),
                            TemplateStatusId = template.TemplateStatusId,
                            TemplateTypeId = template.TemplateTypeId
                        });

                    // Both queries are enumerated here by ToList while localCache is still open.
                    // Moving this assignment past the using block would run them against a
                    // disposed cache.
                    response.Payload = new AccountDataSetsAndTemplatesResponse
                    {
                        DataSets = dataSets.ToList(),
                        DataSetInstanceTemplates = dataSetInstanceTemplates.ToList()
                    };

                    response.Successful = true;
                }

                _logger.Debug(string.Format("Left GetAccountDataSetsAndTemplates with a {0} response.",
                    response.Successful ? "success" : "failure"));

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                // As in the other action, any failure while reading or projecting the cache ends
                // here with a 500 and no exception details logged.
                _logger.Debug("Left GetAccountDataSetsAndTemplates with a failure response.");

                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }
    }
}
