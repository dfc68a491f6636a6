/*
 * Checks the double helpers: comparisons with a small tolerance, and IsValid accepting text a user
 * may still be typing.
 */
using System.Globalization;
using siemens.zallabex.ui.wpf;
using Xunit;

namespace Apps.Tests.Wpf
{
    public class DoubleHelperTests
    {
        [Fact]
        public void ComparisonsTreatValuesWithinEpsilonAsEqual()
        {
            // At 1.0 a difference of 1e-6 counts as close and 1e-5 does not, which puts the
            // tolerance between the two.
            Assert.True(DoubleHelper.AreClose(1.0, 1.000001));
            Assert.False(DoubleHelper.AreClose(1.0, 1.00001));
            // Equal infinities must count as close even though infinity minus infinity is NaN.
            Assert.True(DoubleHelper.AreClose(double.PositiveInfinity, double.PositiveInfinity));
            // LessThan is false for values that are close, even when the first is slightly
            // smaller.
            Assert.False(DoubleHelper.LessThan(1.0, 1.000001));
            // A tiny negative counts as a valid size; NaN never does.
            Assert.True(DoubleHelper.IsValidSize(-0.000001));
            Assert.False(DoubleHelper.IsValidSize(double.NaN));
        }

        [Fact]
        public void IsValidAcceptsPartialNumbersAsTyped()
        {
            // The separator comes from the current culture, so the test holds whether it is "." or
            // ",".
            string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

            Assert.True(DoubleHelper.IsValid(""));
            Assert.True(DoubleHelper.IsValid("-"));
            Assert.True(DoubleHelper.IsValid("-" + separator));
            Assert.True(DoubleHelper.IsValid("5" + separator));
            Assert.True(DoubleHelper.IsValid("-12" + separator + "5"));
            // A second separator, exponent notation and letters are all rejected.
            Assert.False(DoubleHelper.IsValid("1" + separator + "2" + separator + "3"));
            Assert.False(DoubleHelper.IsValid("1e5"));
            Assert.False(DoubleHelper.IsValid("abc"));
        }
    }
}
