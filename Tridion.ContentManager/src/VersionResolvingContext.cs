using System;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Object that holds all the properties relevant for the Renderer User Context
    /// </summary>
    internal class VersionResolvingContext
    {
        private readonly bool _checkDynamicVersion; // Specifies whether to take dynamic versions into account
        private readonly bool _checkLockUser;       // Specifies whether items with a Lock User should be skipped
        private readonly ApprovalStatus _minApprovalStatus; // Specifies whether items have to be of a minimum approvalstatus in order to be resolved

        /// <summary>
        /// Immutable. One is pushed per ActivateRenderMode call, and Session exposes the innermost
        /// as the current context.
        /// </summary>
        internal VersionResolvingContext(Boolean checkDynamicVersion, Boolean checkLockUser, ApprovalStatus minApprovalStatus)
        {
            _checkDynamicVersion = checkDynamicVersion;
            _checkLockUser = checkLockUser;
            _minApprovalStatus = minApprovalStatus;
        }

        internal Boolean CheckDynamicVersion
        {
            get { return _checkDynamicVersion; }
        }

        internal Boolean CheckLockUser
        {
            get { return _checkLockUser; }
        }

        internal ApprovalStatus MinApprovalStatus
        {
            get { return _minApprovalStatus; }
        }

    }
}
