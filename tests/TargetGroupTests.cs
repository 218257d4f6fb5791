/*
 * Reads target groups from the test data and checks how Conditions turns each stored condition
 * into a typed one. The three kinds are a reference to another target group, a tracking key
 * compared with a numeric operator, and a customer characteristic compared with a string operator.
 * The tests cover negation in both its forms, every operator text form and the refusal of an
 * unknown kind.
 */
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.AudienceManagement;
using Xunit;

namespace Tests
{
    public class TargetGroupTests
    {
        [Fact]
        public void TargetGroupConditionsOfEachKind()
        {
            using (Session session = TestData.Session())
            {
                TargetGroup targetGroup = (TargetGroup)session.GetObject("tcm:1-430-64");
                Assert.Equal("Visitors who follow sports", targetGroup.Description);
                Assert.Equal(3, targetGroup.Conditions.Count);

                // Conditions keeps the stored order. Assert.IsType requires the exact type, not a
                // subclass.
                TargetGroupCondition group = Assert.IsType<TargetGroupCondition>(targetGroup.Conditions[0]);
                Assert.True(group.Negate);
                Assert.Equal("Operators", group.TargetGroup.Title);

                TrackingKeyCondition tracking = Assert.IsType<TrackingKeyCondition>(targetGroup.Conditions[1]);
                Assert.False(tracking.Negate);
                Assert.Equal("Sports", tracking.Keyword.Title);
                // A tracking key carries a numeric Value compared by a NumericalConditionOperator,
                // while a customer characteristic carries a string Value and a ConditionOperator.
                Assert.Equal(10.5, tracking.Value);
                Assert.Equal(NumericalConditionOperator.GreaterThan, tracking.Operator);

                CustomerCharacteristicCondition customer = Assert.IsType<CustomerCharacteristicCondition>(targetGroup.Conditions[2]);
                // The older form tells negation by Type="Exclude".
                Assert.True(customer.Negate);
                Assert.Equal("Country", customer.Name);
                Assert.Equal("NL", customer.Value);
                Assert.Equal(ConditionOperator.StartsWith, customer.Operator);
            }
        }

        [Fact]
        public void OperatorsAreReadFromTheirTextForms()
        {
            using (Session session = TestData.Session())
            {
                TargetGroup targetGroup = (TargetGroup)session.GetObject("tcm:1-431-64");
                // The expected arrays follow the stored order, so filtering each kind with OfType
                // must keep that order.
                Assert.Equal(
                    new[] { ConditionOperator.Equals, ConditionOperator.LessThan, ConditionOperator.GreaterThan, ConditionOperator.NotEqual,
                        ConditionOperator.StringEquals, ConditionOperator.Contains, ConditionOperator.EndsWith },
                    targetGroup.Conditions.OfType<CustomerCharacteristicCondition>().Select(condition => condition.Operator).ToArray());
                Assert.Equal(
                    new[] { NumericalConditionOperator.Equals, NumericalConditionOperator.LessThan, NumericalConditionOperator.NotEqual },
                    targetGroup.Conditions.OfType<TrackingKeyCondition>().Select(condition => condition.Operator).ToArray());
                // Type="Include" is the older form of a condition that is not negated.
                Assert.False(targetGroup.Conditions[1].Negate);
            }
        }

        [Fact]
        public void ConditionOfUnknownKindIsRefused()
        {
            using (Session session = TestData.Session())
            {
                TargetGroup targetGroup = (TargetGroup)session.GetObject("tcm:1-433-64");
                // The unknown kind fails when Conditions is read, not when the target group is
                // fetched. The KernelException message names the kind.
                Assert.Contains("DateCondition", Assert.Throws<KernelException>(() => targetGroup.Conditions).Message);
            }
        }
    }
}
