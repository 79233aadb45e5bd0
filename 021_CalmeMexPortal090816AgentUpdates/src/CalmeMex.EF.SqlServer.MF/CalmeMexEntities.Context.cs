/*
 * Exposes the database as an Entity Framework 6 context. Each DbSet property gives query and
 * change-tracking access to one mapped type. Four wrapper methods call database functions through
 * the underlying ObjectContext, and With<T> returns a set chosen by type. The model comes from
 * mapping metadata named by the connection string, not from Code First. Tracked changes are
 * written by the overridden SaveChanges, which retries after a concurrency conflict by reloading
 * the conflicting entry, so that entry's pending edit is dropped and the other changes are saved.
 */
namespace CalmeMex.Model.DB
{
    using CalmeMex.EF;
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq;

    /// <summary>
    /// The context is the unit of work: entities loaded through any of its sets are tracked by this
    /// instance until it saves or is disposed, and because DbContext is not thread-safe, one
    /// instance should not be shared by concurrent callers.
    /// </summary>
    public class CalmeMexEntities : DbContext, IUnitOfWork
    {
        /// <summary>
        /// The name= form makes Entity Framework read the CalmeMexEntities connection string from
        /// the application configuration and fail if it is absent; that entry must carry the model
        /// metadata, because the override below blocks building a model by convention.
        /// </summary>
        public CalmeMexEntities()
            : base("name=CalmeMexEntities")
        {
        }
    
        /// <summary>
        /// Entity Framework calls this only when it would build the model by convention, that is,
        /// when the connection string carries no model metadata; throwing
        /// UnintentionalCodeFirstException turns that misconfiguration into an immediate error
        /// instead of a guessed model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// DbContext assigns every public DbSet property that has a setter when the context is
        /// constructed, so these are set on any new instance; being virtual, they can be overridden
        /// by a test double. Callers must use each property name as it stands, and a name does not
        /// always follow its type, as the singular PartyBroadCastMechanism shows.
        /// </summary>
        public virtual DbSet<Account> Accounts { get; set; }
        public virtual DbSet<AccountancyClass> AccountancyClasses { get; set; }
        public virtual DbSet<AccountAuthenticationQuestion> AccountAuthenticationQuestions { get; set; }
        public virtual DbSet<AccountDataSet> AccountDataSets { get; set; }
        public virtual DbSet<AccountPayment> AccountPayments { get; set; }
        public virtual DbSet<AccountRoleType> AccountRoleTypes { get; set; }
        public virtual DbSet<AccountService> AccountServices { get; set; }
        public virtual DbSet<AccountTaxRate> AccountTaxRates { get; set; }
        public virtual DbSet<AccountWhiteLabel> AccountWhiteLabels { get; set; }
        public virtual DbSet<Achievement> Achievements { get; set; }
        public virtual DbSet<AchievementRelationship> AchievementRelationships { get; set; }
        public virtual DbSet<AchievementStatus> AchievementStatuses { get; set; }
        public virtual DbSet<AdSyncAction> AdSyncActions { get; set; }
        public virtual DbSet<AdSyncDetail> AdSyncDetails { get; set; }
        public virtual DbSet<ADSyncHeader> ADSyncHeaders { get; set; }
        public virtual DbSet<AdSyncLog> AdSyncLogs { get; set; }
        public virtual DbSet<AdSyncLogType> AdSyncLogTypes { get; set; }
        public virtual DbSet<AuthenticationSessionStatus> AuthenticationSessionStatuses { get; set; }
        public virtual DbSet<AuthenticationSessionStep> AuthenticationSessionSteps { get; set; }
        public virtual DbSet<BroadcastMechanism> BroadcastMechanisms { get; set; }
        public virtual DbSet<BroadcastMechanismChannel> BroadcastMechanismChannels { get; set; }
        public virtual DbSet<BroadcastMessage> BroadcastMessages { get; set; }
        public virtual DbSet<BroadcastMessageDelivery> BroadcastMessageDeliveries { get; set; }
        public virtual DbSet<BroadcastMessageType> BroadcastMessageTypes { get; set; }
        public virtual DbSet<Channel> Channels { get; set; }
        public virtual DbSet<ClassificationScheme> ClassificationSchemes { get; set; }
        public virtual DbSet<ClassificationSchemeItem> ClassificationSchemeItems { get; set; }
        public virtual DbSet<ClassificationSchemeItemRelationship> ClassificationSchemeItemRelationships { get; set; }
        public virtual DbSet<ClassificationSchemeRelationship> ClassificationSchemeRelationships { get; set; }
        public virtual DbSet<ClassificationSchemeType> ClassificationSchemeTypes { get; set; }
        public virtual DbSet<ContactMechanism> ContactMechanisms { get; set; }
        public virtual DbSet<ContactMechanismType> ContactMechanismTypes { get; set; }
        public virtual DbSet<ContactMessage> ContactMessages { get; set; }
        public virtual DbSet<ContactMessageType> ContactMessageTypes { get; set; }
        public virtual DbSet<Country> Countries { get; set; }
        public virtual DbSet<Currency> Currencies { get; set; }
        public virtual DbSet<DataElement> DataElements { get; set; }
        public virtual DbSet<DataElementInstance> DataElementInstances { get; set; }
        public virtual DbSet<DataElementType> DataElementTypes { get; set; }
        public virtual DbSet<DataSet> DataSets { get; set; }
        public virtual DbSet<DataSetClassification> DataSetClassifications { get; set; }
        public virtual DbSet<DataSetInstance> DataSetInstances { get; set; }
        public virtual DbSet<DataSetInstanceClassification> DataSetInstanceClassifications { get; set; }
        public virtual DbSet<DataSetInstanceRole> DataSetInstanceRoles { get; set; }
        public virtual DbSet<DataSetInstanceRoleType> DataSetInstanceRoleTypes { get; set; }
        public virtual DbSet<DataSetRelation> DataSetRelations { get; set; }
        public virtual DbSet<DataSetRelationType> DataSetRelationTypes { get; set; }
        public virtual DbSet<Discount> Discounts { get; set; }
        public virtual DbSet<DiscountValue> DiscountValues { get; set; }
        public virtual DbSet<DiscountValueType> DiscountValueTypes { get; set; }
        public virtual DbSet<Domain> Domains { get; set; }
        public virtual DbSet<DomainDirectLogin> DomainDirectLogins { get; set; }
        public virtual DbSet<EntityStateModel> EntityStateModels { get; set; }
        public virtual DbSet<GeneralLedger> GeneralLedgers { get; set; }
        public virtual DbSet<IpRange> IpRanges { get; set; }
        public virtual DbSet<KeyStatus> KeyStatuses { get; set; }
        public virtual DbSet<MessageCopy> MessageCopies { get; set; }
        public virtual DbSet<MessageCopyType> MessageCopyTypes { get; set; }
        public virtual DbSet<OrderLine> OrderLines { get; set; }
        public virtual DbSet<ParameterValueType> ParameterValueTypes { get; set; }
        public virtual DbSet<Party> Parties { get; set; }
        public virtual DbSet<PartyAccountRole> PartyAccountRoles { get; set; }
        public virtual DbSet<PartyBroadCastMechanism> PartyBroadCastMechanism { get; set; }
        public virtual DbSet<PartyContactMechanism> PartyContactMechanism { get; set; }
        public virtual DbSet<PartyContactType> PartyContactTypes { get; set; }
        public virtual DbSet<PartyDataSetInstancePermission> PartyDataSetInstancePermissions { get; set; }
        public virtual DbSet<PartyRole> PartyRoles { get; set; }
        public virtual DbSet<PartyRoleType> PartyRoleTypes { get; set; }
        public virtual DbSet<PartyServiceRole> PartyServiceRoles { get; set; }
        public virtual DbSet<PartyType> PartyTypes { get; set; }
        public virtual DbSet<PaymentFrequency> PaymentFrequencies { get; set; }
        public virtual DbSet<PersonAchievement> PersonAchievements { get; set; }
        public virtual DbSet<PortalDataSetOption> PortalDataSetOptions { get; set; }
        public virtual DbSet<PricingPlan> PricingPlans { get; set; }
        public virtual DbSet<PurchaseOrder> PurchaseOrders { get; set; }
        public virtual DbSet<SchemeRelationshipType> SchemeRelationshipTypes { get; set; }
        public virtual DbSet<Service> Services { get; set; }
        public virtual DbSet<ServiceDependency> ServiceDependencies { get; set; }
        public virtual DbSet<ServiceDependencyType> ServiceDependencyTypes { get; set; }
        public virtual DbSet<ServiceDiscount> ServiceDiscounts { get; set; }
        public virtual DbSet<ServiceIpLoginScope> ServiceIpLoginScopes { get; set; }
        public virtual DbSet<ServiceRole> ServiceRoles { get; set; }
        public virtual DbSet<ServiceSubscription> ServiceSubscriptions { get; set; }
        public virtual DbSet<SocialChannel> SocialChannels { get; set; }
        public virtual DbSet<SocialReferral> SocialReferrals { get; set; }
        public virtual DbSet<StateModel> StateModels { get; set; }
        public virtual DbSet<StateTransition> StateTransitions { get; set; }
        public virtual DbSet<StateValue> StateValues { get; set; }
        public virtual DbSet<SystemParameter> SystemParameters { get; set; }
        public virtual DbSet<SystemUser> SystemUsers { get; set; }
        public virtual DbSet<TaxRate> TaxRates { get; set; }
        public virtual DbSet<TemporalAvailability> TemporalAvailabilities { get; set; }
        public virtual DbSet<TransitionCustomAction> TransitionCustomActions { get; set; }
        public virtual DbSet<TransitionHistory> TransitionHistories { get; set; }
        public virtual DbSet<TransitionReason> TransitionReasons { get; set; }
        public virtual DbSet<TransitionRequiredRole> TransitionRequiredRoles { get; set; }
        public virtual DbSet<UserAuthenticationAnswer> UserAuthenticationAnswers { get; set; }
        public virtual DbSet<UserAuthenticationKnownAnswer> UserAuthenticationKnownAnswers { get; set; }
        public virtual DbSet<UserAuthenticationSession> UserAuthenticationSessions { get; set; }
        public virtual DbSet<UserAuthenticationType> UserAuthenticationTypes { get; set; }
        public virtual DbSet<UserSecureAuthentication> UserSecureAuthentications { get; set; }
        public virtual DbSet<UserSession> UserSessions { get; set; }
        public virtual DbSet<ValidationCode> ValidationCodes { get; set; }
        public virtual DbSet<ValidationCodeType> ValidationCodeTypes { get; set; }
        public virtual DbSet<ContactMessageStatus> ContactMessageStatuses { get; set; }
        public virtual DbSet<WhiteLabelContactMessageContent> WhiteLabelContactMessageContents { get; set; }
        public virtual DbSet<AccountAuthenticationConfiguration> AccountAuthenticationConfigurations { get; set; }
        public virtual DbSet<PartyDefaultPermission> PartyDefaultPermissions { get; set; }
        public virtual DbSet<PermissionGroup> PermissionGroups { get; set; }
        public virtual DbSet<AccountRolePasswordSimilarity> AccountRolePasswordSimilarities { get; set; }
        public virtual DbSet<DataSetType> DataSetTypes { get; set; }
        public virtual DbSet<PasswordSimilarityType> PasswordSimilarityTypes { get; set; }
        public virtual DbSet<SecureCache> SecureCaches { get; set; }
        public virtual DbSet<AvailableCampaign> AvailableCampaigns { get; set; }
        public virtual DbSet<CampaignAction> CampaignActions { get; set; }
        public virtual DbSet<CampaignDetail> CampaignDetails { get; set; }
        public virtual DbSet<DataSetInstanceTemplate> DataSetInstanceTemplates { get; set; }
        public virtual DbSet<ReferralCampaign> ReferralCampaigns { get; set; }
        public virtual DbSet<TemplateElementInstance> TemplateElementInstances { get; set; }
        public virtual DbSet<OldConsumerEmail> OldConsumerEmails { get; set; }
        public virtual DbSet<ContactMessageTemplate> ContactMessageTemplates { get; set; }
        public virtual DbSet<ExternalEmailMessage> ExternalEmailMessages { get; set; }
        public virtual DbSet<SqlScriptExecutionHistory> SqlScriptExecutionHistories { get; set; }
        public virtual DbSet<DirectReferral> DirectReferrals { get; set; }
        /// <summary>
        /// Callers reach this set as AccountStatus1; the same suffix appears on
        /// DataSetInstanceStatus1, SystemUserStatus1, DirectoryStatus1 and
        /// DataSetInstanceTemplateStatus1.
        /// </summary>
        public virtual DbSet<AccountStatus> AccountStatus1 { get; set; }
        public virtual DbSet<DataSetInstanceStatus> DataSetInstanceStatus1 { get; set; }
        public virtual DbSet<DomainAccountListingRule> DomainAccountListingRules { get; set; }
        public virtual DbSet<DomainRuleType> DomainRuleTypes { get; set; }
        public virtual DbSet<PartyClassificationItem> PartyClassificationItems { get; set; }
        public virtual DbSet<ServiceUiConfiguration> ServiceUiConfigurations { get; set; }
        public virtual DbSet<UiConfiguration> UiConfigurations { get; set; }
        public virtual DbSet<UiConfigurationElement> UiConfigurationElements { get; set; }
        public virtual DbSet<UiElement> UiElements { get; set; }
        public virtual DbSet<SystemUserStatus> SystemUserStatus1 { get; set; }
        public virtual DbSet<Audit> Audits { get; set; }
        public virtual DbSet<v_BusinessAccountOverview> v_BusinessAccountOverview { get; set; }
        public virtual DbSet<v_BusinessAccountUserDetails> v_BusinessAccountUserDetails { get; set; }
        public virtual DbSet<v_ConsumerDailyOverview> v_ConsumerDailyOverview { get; set; }
        public virtual DbSet<OldSystemException> OldSystemExceptions { get; set; }
        public virtual DbSet<AccountApiAccess> AccountApiAccesses { get; set; }
        public virtual DbSet<AccountSetting> AccountSettings { get; set; }
        public virtual DbSet<AccountSettingType> AccountSettingTypes { get; set; }
        public virtual DbSet<PartyIpRange> PartyIpRanges { get; set; }
        public virtual DbSet<AccountDirectory> AccountDirectories { get; set; }
        public virtual DbSet<DirectoryStatus> DirectoryStatus1 { get; set; }
        public virtual DbSet<LogEvent> LogEvents { get; set; }
        public virtual DbSet<AuditDetail> AuditDetails { get; set; }
        public virtual DbSet<AuditEntry> AuditEntries { get; set; }
        public virtual DbSet<AuditEntryType> AuditEntryTypes { get; set; }
        public virtual DbSet<SystemUserStatusHistory> SystemUserStatusHistories { get; set; }
        public virtual DbSet<TemplateType> TemplateTypes { get; set; }
        public virtual DbSet<SubscriptionReseller> SubscriptionResellers { get; set; }
        public virtual DbSet<ResellerDiscount> ResellerDiscounts { get; set; }
        public virtual DbSet<DataSetInstanceTemplateStatus> DataSetInstanceTemplateStatus1 { get; set; }
        public virtual DbSet<ChildActionTrigger> ChildActionTriggers { get; set; }
        public virtual DbSet<ChildActionType> ChildActionTypes { get; set; }
        public virtual DbSet<TemplateChildAction> TemplateChildActions { get; set; }
        public virtual DbSet<AccountTemplateGroupCredential> AccountTemplateGroupCredentials { get; set; }
        public virtual DbSet<PasswordPolicy> PasswordPolicies { get; set; }
        public virtual DbSet<TemplateStatus> TemplateStatuses { get; set; }
        public virtual DbSet<StateModelPayload> StateModelPayloads { get; set; }
        public virtual DbSet<SamlAccountServiceProvider> SamlAccountServiceProviders { get; set; }
        public virtual DbSet<SamlAppUser> SamlAppUsers { get; set; }
        public virtual DbSet<SamlAttribute> SamlAttributes { get; set; }
        public virtual DbSet<SamlClaimsMapping> SamlClaimsMappings { get; set; }
        public virtual DbSet<SamlServiceProviderTemplate> SamlServiceProviderTemplates { get; set; }
        public virtual DbSet<DirectorySyncType> DirectorySyncTypes { get; set; }
        public virtual DbSet<LoginErrorAction> LoginErrorActions { get; set; }
        public virtual DbSet<AccountPermissionProfile> AccountPermissionProfiles { get; set; }
        public virtual DbSet<AccountServicePermissionProfile> AccountServicePermissionProfiles { get; set; }
        public virtual DbSet<PartyPermissonProfile> PartyPermissonProfiles { get; set; }
        public virtual DbSet<PermissionArea> PermissionAreas { get; set; }
        public virtual DbSet<ServicePermisson> ServicePermissons { get; set; }
        public virtual DbSet<WorkgroupConnector> WorkgroupConnectors { get; set; }
        public virtual DbSet<PartySetting> PartySettings { get; set; }
        public virtual DbSet<PartySettingType> PartySettingTypes { get; set; }
        public virtual DbSet<SettingTypeArea> SettingTypeAreas { get; set; }
        public virtual DbSet<AccountTemplatePasswordPolicy> AccountTemplatePasswordPolicies { get; set; }
        public virtual DbSet<WorkgroupSecondFactor> WorkgroupSecondFactors { get; set; }
        public virtual DbSet<AccountHierarchy> AccountHierarchies { get; set; }
        public virtual DbSet<AccountType> AccountTypes { get; set; }
        public virtual DbSet<AvailableSlot> AvailableSlots { get; set; }
        /// <summary>
        /// C# looks for a DayOfWeek type among this namespace's members before it looks through the
        /// using directives, so System.DayOfWeek, an enum that the class constraint on DbSet would
        /// reject, is not what this resolves to.
        /// </summary>
        public virtual DbSet<DayOfWeek> DayOfWeeks { get; set; }
        public virtual DbSet<PartyDataSetInstanceTemplate> PartyDataSetInstanceTemplates { get; set; }
        public virtual DbSet<PartyAccountService> PartyAccountServices { get; set; }
        public virtual DbSet<MigrationBusinessToAccount> MigrationBusinessToAccounts { get; set; }
        public virtual DbSet<MigrationImportedBookmark> MigrationImportedBookmarks { get; set; }
        public virtual DbSet<MigrationUserToUser> MigrationUserToUsers { get; set; }
        public virtual DbSet<MigrationWorkgroupToWorkgroup> MigrationWorkgroupToWorkgroups { get; set; }
        public virtual DbSet<SystemWorkgroupType> SystemWorkgroupTypes { get; set; }

        /// <summary>
        /// Runs the AdBatch_AddAdGuidToProcessedSet function import with a directory id and an
        /// object GUID string, and returns the int that ExecuteFunction reports, which is the
        /// affected-row count given back by the provider.
        /// </summary>
        public virtual int AdBatch_AddAdGuidToProcessedSet(Nullable<int> accountDirectoryId, string objectGuid)
        {
            // A null id must still produce a parameter: the typeof(int) overload creates one with
            // no value, which goes to the database as NULL. For example, accountDirectoryId = null
            // yields a parameter named accountDirectoryId of type int with no value, so the
            // function always receives both named arguments.
            var accountDirectoryIdParameter = accountDirectoryId.HasValue ?
                new ObjectParameter("accountDirectoryId", accountDirectoryId) :
                new ObjectParameter("accountDirectoryId", typeof(int));
    
            // The same rule applies to the string: null gives a typed string parameter with no
            // value instead of leaving the argument out.
            var objectGuidParameter = objectGuid != null ?
                new ObjectParameter("objectGuid", objectGuid) :
                new ObjectParameter("objectGuid", typeof(string));
    
            // The names given to the ObjectParameters must match the function import's parameter
            // names in the model metadata, or Entity Framework rejects the call at run time.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("AdBatch_AddAdGuidToProcessedSet", accountDirectoryIdParameter, objectGuidParameter);
        }
    
        /// <summary>
        /// Returns an ObjectResult&lt;string&gt; that reads rows as it is enumerated. It can be
        /// enumerated only once, so a caller that needs the values twice should copy them, for
        /// example with ToList(). The caller should also finish or dispose it before sending
        /// another command on the same connection, unless multiple active result sets are enabled.
        /// </summary>
        public virtual ObjectResult<string> AdBatch_GetAdObjectsToBeDeleted(Nullable<int> accountDirectoryId)
        {
            var accountDirectoryIdParameter = accountDirectoryId.HasValue ?
                new ObjectParameter("accountDirectoryId", accountDirectoryId) :
                new ObjectParameter("accountDirectoryId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<string>("AdBatch_GetAdObjectsToBeDeleted", accountDirectoryIdParameter);
        }
    
        /// <summary>
        /// canStartBatch is passed through untouched: the caller builds the ObjectParameter with
        /// the name the function expects, and after this returns it can read the parameter's Value
        /// to get anything the function wrote back.
        /// </summary>
        public virtual int AdBatch_SnapshotAccountAdObjects(Nullable<int> accountDirectoryId, ObjectParameter canStartBatch)
        {
            var accountDirectoryIdParameter = accountDirectoryId.HasValue ?
                new ObjectParameter("accountDirectoryId", accountDirectoryId) :
                new ObjectParameter("accountDirectoryId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("AdBatch_SnapshotAccountAdObjects", accountDirectoryIdParameter, canStartBatch);
        }
    
        /// <summary>
        /// Runs the DestroyParty function import for one party id, sending a null id as a typed
        /// NULL as the methods above do, and returns the count ExecuteFunction reports. The call
        /// executes at once and apart from SaveChanges, so entities already loaded in this context
        /// are not refreshed by it.
        /// </summary>
        public virtual int DestroyParty(Nullable<int> partyId)
        {
            var partyIdParameter = partyId.HasValue ?
                new ObjectParameter("partyId", partyId) :
                new ObjectParameter("partyId", typeof(int));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("DestroyParty", partyIdParameter);
        }

        /// <summary>
        /// Gives generic access to the set for T through Set&lt;T&gt;(), over the same entities
        /// this context tracks; if T is not part of the model, Entity Framework throws
        /// InvalidOperationException once the set is used.
        /// </summary>
        public DbSet<T> With<T>() where T : class
        {
            return Set<T>();
        }

        /// <summary>
        /// Each attempt calls the base SaveChanges; on DbUpdateConcurrencyException the conflicting
        /// entry is reloaded from the database and the loop runs again. Any other exception leaves
        /// the method at once.
        /// </summary>
        public override int SaveChanges()
        {
            // n keeps the count from the attempt that succeeded; a failed attempt throws before it
            // can assign n.
            var n = 0;
            bool saveFailed;
            do
            {
                // The flag is reset on each pass so the loop stops after the first attempt that
                // throws no concurrency exception.
                saveFailed = false;

                try
                {
                    // base.SaveChanges returns the number of state entries written, for example 3
                    // for two updates and one insert.
                    n = base.SaveChanges();
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    // Setting the flag keeps the loop going; it ends only when an attempt
                    // completes, so repeated conflicts mean repeated passes.
                    saveFailed = true;
                    // Single() expects exactly one conflicting entry; with none or several it
                    // throws InvalidOperationException, which escapes the loop. Reload overwrites
                    // the entity's values with the database row and marks it Unchanged, so the
                    // caller's edit to that entity is discarded and the retry saves only the other
                    // changes. Example: two modified entities, one of them stale; the first
                    // attempt throws, Reload reverts the stale one, the second attempt writes the
                    // other, and n becomes 1.
                    ex.Entries.Single().Reload();
                }

            } while (saveFailed);

            // Returns the count from the successful pass only, so edits discarded by Reload are
            // not counted.
            return n;
        }
    }
}
