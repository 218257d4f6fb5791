// ReSharper disable CheckNamespace

namespace Tridion.ContentManager.AudienceManagement
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing types of operators that can be applied in a numerical condition.
    /// </summary>
    public enum NumericalConditionOperator
    {
        /// <summary>
        /// Implicit values 0 to 3 match the first four ConditionOperator members, for example
        /// GreaterThan is 1 in both. Keep the two lists in step if either changes.
        /// </summary>
        Equals,
        GreaterThan,
        LessThan,
        NotEqual,
    }
}
