// ReSharper disable CheckNamespace

namespace Tridion.ContentManager.AudienceManagement
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing types of operators that can be applied in a condition.
    /// </summary>
    public enum ConditionOperator
    {
        /// <summary>
        /// These members have no explicit values, so they are numbered 0 to 7 in order. Inserting
        /// or reordering members changes the stored numbers; add new operators at the end.
        /// </summary>
        Equals,
        GreaterThan,
        LessThan,
        NotEqual,
        StringEquals,
        Contains,
        StartsWith,
        EndsWith,
    }
}
