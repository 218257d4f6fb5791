namespace Tridion.ContentManager
{
    /// <summary>
    /// TCM specific error codes
    /// </summary>
    public enum TcmErrorCode
    {
        /// <summary>
        /// The URL is invalid.
        /// </summary>
        InvalidURL = 512, // Missing protocol (cm*://), incomplete item (tcm://0-17), combination of versioned and non-versioned parts (tcm://7-12-512v13)
        /// <summary>
        /// Checked Out by Another user
        /// </summary>
        ItemIsCheckedOutByOtherUser = 548,
        /// <summary>
        /// Permission denied - no permission to do this action on this source or destination item 
        /// </summary>
        PermissionDenied = 578,
        /// <summary>
        /// An attempt was made to change the title to something that already exists.
        /// </summary>
        TitleNotUnique = 621,
        /// <summary>
        /// Not currently blocked - use CMS_E_NOT_IMPLEMENTED instead
        /// </summary>
        FeatureNotSupported = 768,
        /// <summary>
        /// Not currently blocked : the code exists but the exception is never thrown
        /// </summary>
        InvalidPropertyChange = 769,
        /// <summary>
        /// Not currently blocked : the code exists but the exception is never thrown
        /// </summary>
        UnknownVFType = 1024,
        /// <summary>
        /// Not currently blocked : the code exists but the exception is never thrown
        /// </summary>
        ClassNotRegistered = 1025,

        /// <summary>
        /// Every member has an explicit value, so its position in the list does not matter.
        /// AccessDenied is 770 even though it follows 1025. Adding or reordering members never
        /// renumbers the others.
        /// </summary>
        AccessDenied = 770,
        /// <summary>
        /// Unexpected error encountered - should never occur
        /// </summary>
        AssertFailed = 771,
        /// <summary>
        /// Cannot paste the Category as a subcategory of itself
        /// </summary>
        CannotPasteHere = 772,
        /// <summary>
        /// Component Link to Multimedia results in a link to itself.
        /// </summary>
        CircularLinkDetected = 773,
        /// <summary>
        /// Error transforming input
        /// </summary>
        Conversion = 774,
        /// <summary>
        /// Folder cannot be empty.
        /// </summary>
        DirectoryCannotBeEmpty = 775,
        /// <summary>
        /// Duplicate FieldName found in the schema.
        /// </summary>
        DuplicateFieldNames = 776,
        /// <summary>
        /// the element was not where expected
        /// </summary>
        ElementNotFound = 777,
        /// <summary>
        /// Handler event failed to execute successfully.
        /// </summary>
        EventFailed = 778,
        /// <summary>
        /// Field does not exist.
        /// </summary>
        FieldDoesNotExist = 779,
        /// <summary>
        /// File not found
        /// </summary>
        FileNotFound = 780, // file, template, etc.
        /// <summary>
        /// Invalid pasting destination
        /// </summary>
        InvalidAction = 781,
        /// <summary>
        /// Invalid assignment operator.
        /// </summary>
        InvalidAssignment = 782,
        /// <summary>
        /// Usually this is because a schema is being used directly.
        /// </summary>
        InvalidBlueprint = 783,
        /// <summary>
        /// <para>During import, an incorrect character was found.</para>
        /// <para>Obsolete - replaced by TCM_SUCCESS_WITH_INFO.</para>
        /// </summary>
        InvalidCharacters = 784,
        /// <summary>
        /// The code page did not correspond to the file being used.
        /// </summary>
        InvalidCodePage = 785,
        /// <summary>
        /// Not used in SP1
        /// </summary>
        InvalidComponentPresentation = 786,
        /// <summary>
        /// These codes are compared as numbers, so changing any existing value changes which error
        /// a caller sees. Append new codes with unused values instead.
        /// </summary>
        InvalidDateFormat = 787,
        /// <summary>
        /// Invalid destination for import or export
        /// </summary>
        InvalidDestination = 788,
        /// <summary>
        /// Incorrect data in header
        /// </summary>
        InvalidFtpRequest = 789,
        /// <summary>
        /// Group can only contain same type of TSM
        /// </summary>
        InvalidGroupMembership = 790,
        /// <summary>
        /// Incorrect inclusion, likely result of infinite recursion
        /// </summary>
        InvalidInclude = 791,
        /// <summary>
        /// Not used in SP1
        /// </summary>
        InvalidIndex = 792,
        /// <summary>
        /// Rich Text Field does not inherit from configured root schema for new values.
        /// </summary>
        InvalidInheritanceRoot = 793,
        InvalidNamespace = 794,
        /// <summary>
        /// Invalid format of template fieldName
        /// </summary>
        InvalidNumberFormat = 795,
        InvalidParameter = 796,
        InvalidPath = 797,
        /// <summary>
        /// Invalid permissions being assigned to the recipient.
        /// </summary>
        InvalidPermissions = 798,
        InvalidProtocol = 799,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        InvalidSchema = 800,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        InvalidSchemaPurpose = 801,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        InvalidSearchFolderConfiguration = 802,
        /// <summary>
        /// The Group being linked to must be a Share Type group
        /// </summary>
        InvalidTargetGroupLink = 803,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        InvalidTrusteeScope = 804,
        /// <summary>
        /// Not currently blocked : the code exists but the exception is never thrown
        /// <para>Not Active in SP1</para>
        /// </summary>
        InvalidURI = 805,
        /// <summary>
        /// <para>Import/Export</para>
        /// </summary>
        InvalidVersion = 806,
        /// <summary>
        /// <para>XML import/export has invalid contents</para>
        /// </summary>
        InvalidXML = 807,
        /// <summary>
        /// <para>XML does not match .XSD file</para>
        /// </summary>
        InvalidXSD = 808,
        ItemAlreadyExists = 809,
        ItemDoesNotExist = 810,
        /// <summary>
        /// A code can be defined here even when nothing raises it. Removing such a member still
        /// breaks any code that names it.
        /// </summary>
        ItemIsBlueprintParent = 811, // code is present in templating code, never thrown in any scenario
        ItemIsCheckedOut = 812,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        ItemIsInUse = 813,
        /// <summary>
        /// <para>Not Thrown Anywhere</para>
        /// </summary>
        ItemIsInWorkflow = 814, // code is present in 3 methods but never thrown in any scenario
        /// <summary>
        /// <para>Not Thrown Anywhere</para>
        /// </summary>
        ItemIsLocalized = 815, // code is present in 3 methods but never thrown in any scenario
        /// <summary>
        /// <para>Not Thrown Anywhere</para>
        /// </summary>
        ItemIsNotCheckedOut = 816, // code is present in 3 methods but never thrown in any scenario
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        ItemIsNotLocalized = 817, // code is present in 3 methods but never thrown in any scenario
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        ItemIsPublished = 818, // code is present in 6 methods but never thrown in any scenario
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        ItemIsShared = 819, // code is present in 3 methods but never thrown in any scenario
        /// <summary>
        /// <para>Obsolete - replaced by TCM_INVALID_PATH.</para>
        /// </summary>
        MissingAttribute = 820,
        /// <summary>
        /// <para>Obsolete - replaced by TCM_INVALID_PATH.</para>
        /// </summary>
        MissingElementOrType = 821,
        /// <summary>
        /// Import Operation attempt to create items in different languages
        /// </summary>
        MixedLanguages = 822,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        NoMultimedia = 823,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        NoPrivileges = 824, // code is present in 6 methods but never thrown in any scenario
        /// <summary>
        /// Component Template wrong syntax, Use of begin script but not end script
        /// </summary>
        NoScriptEndMarker = 825,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        NumericalOperandRequired = 826,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        RecursiveCallDetected = 827,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        ReservedFileExtension = 828, // code is present in 3 methods but never thrown in any scenario
        RootOrgItemAlreadyExists = 829, // code is present in 2 methods but never thrown in any scenario
        /// <summary>
        /// A schema was referenced that didn't exist
        /// </summary>
        SchemaDoesNotExist = 830,
        /// <summary>
        /// CM had an issue with the database.
        /// </summary>
        SQLException = 831,
        /// <summary>
        /// Predefined Objects cannot be acted upon.
        /// </summary>
        TrusteeIsPredefined = 832,
        /// <summary>
        /// Not Active in SP1
        /// </summary>
        TypeMismatch = 833,
        /// <summary>
        /// Keep unused members too; removing one frees its number and could later give it a
        /// different meaning.
        /// </summary>
        UnableToDownload = 834, // not in use
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        UnableToOpenInternetConnection = 835,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        UnableToTransform = 836,
        /// <summary>
        /// <para>Invalid Blueprint Expected Category or Keyword</para>
        /// </summary>
        UnexpectedElement = 837,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        UnexpectedFieldType = 838,
        UnexpectedFileExtension = 839,
        /// <summary>
        /// Invalid TCM ID found in a template or event handler
        /// </summary>
        UnexpectedItemType = 840,
        UnexpectedListType = 841,
        UnexpectedMultimediaType = 842,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        UnexpectedRootElement = 843,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        UnsupportedTargetLanguage = 844,
        /// <summary>
        /// Not Thrown Anywhere
        /// </summary>
        VersionDoesNotExist = 845,
        /// <summary>
        /// The values from 770 to 868 run without gaps. Slot in new members only at unused values.
        /// </summary>
        WrongApprovalStatus = 846,
        /// <summary>
        /// NOT IMPLEMENTED is being used instead - Kept For Backwards Compatibility
        /// </summary>
        IncorrectConfiguration = 847,
        /// <summary>
        /// NotImplemented and IncorrectConfiguration are both 847. A value of 847 is equal to both,
        /// so ToString() may return either name, and a switch cannot have a case for each.
        /// </summary>
        NotImplemented = 847,
        CachingNotActive = 848,
        InvalidActivityState = 849,
        InvalidActivityType = 850,
        InvalidNextActivity = 851,
        ADOConnectionError = 852,
        FeatureNotImplemented = 853,
        GeneralError = 854,
        UnsupportedFileSize = 855,
        PublishInProgress = 856,
        LicenseViolation = 857,
        InvalidLicense = 858,
        LicensedProductNotFound = 859,
        UnableToRenderPage = 860,
        UnableToRenderComponent = 861,
        ItemIsInUseNoWhereUsed = 862,
        UnableToExecuteEvent = 863,
        UnableToDeleteRootSgOfParent = 864,
        SearchError = 865,
        UnknownCacheLevel = 866,
        UnknownCacheLifetime = 867,
        TooManyResults = 868,
        /// <summary>
        /// There is a gap here: no member has a value from 869 to 880. Values in that range still
        /// cast to this enum but match no name.
        /// </summary>
        GeneralTypeRegistrationError = 881,
        UnknownPublicationTypeId = 882,
        UnknownPublicationTypeName = 883,
        MissingTypeRegistryConfigurationError = 884,
    }
}
