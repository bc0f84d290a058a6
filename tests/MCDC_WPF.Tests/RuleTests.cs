using System.Linq;
using Xunit;

namespace MCDC_WPF.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("a#b")]
        [InlineData("(a&b")]
        [InlineData("a&b)")]
        [InlineData("a&()")]
        [InlineData("a&b(c)")]
        [InlineData("a)|(b")]
        [InlineData("a||b")]
        [InlineData("a&|b")]
        [InlineData("123")]
        public void RejectedInputFailsTheCheck(string expression)
        {
            Assert.False(new VerifyBooleanExpression(expression).CheckTheExpression());
        }

        [Theory]
        // RuleNo2: x2 and x_2 are never both true, so x2&x_2 never holds and only y gets a pair.
        [InlineData("x2&x_2|y", "3: false&&false||false False, false&&false||true True")]
        // RuleNo3: x3 and x_3 are both true or both false, so they change together.
        [InlineData("(x3|y)&(x_3|z)", "2: (false||false)&&(false||true) False, (false||true)&&(false||true) True; "
            + "4: (false||true)&&(false||false) False, (false||true)&&(false||true) True; "
            + "1: (false||false)&&(false||false) False, (true||false)&&(true||false) True; "
            + "3: (false||false)&&(false||false) False, (true||false)&&(true||false) True")]
        // RuleNo4: exactly one of x4, x_4 and x_a4 is true, or exactly one is false.
        [InlineData("x4|x_4|x_a4&y", "1: false||false||true&&false False, true||false||true&&false True; "
            + "2: false||false||true&&false False, false||true||true&&false True; "
            + "4: false||false||true&&false False, false||false||true&&true True; "
            + "3: true||false||false&&false True, false||false||true&&false False")]
        public void PairsKeepTheRuleOfTheirGroup(string expression, string pairs)
        {
            VerifyBooleanExpression verify = new VerifyBooleanExpression(expression);
            Assert.True(verify.CheckTheExpression());
            StrongTestCase strong = GenerateTests.PickPairs(verify);

            Assert.Equal(pairs, string.Join("; ", strong.orderOfOutput.Select((condition, n) => condition + ": "
                + strong.listOfStrong[2 * n] + " " + strong.o_listOfStrong[2 * n] + ", "
                + strong.listOfStrong[2 * n + 1] + " " + strong.o_listOfStrong[2 * n + 1])));
        }
    }
}
