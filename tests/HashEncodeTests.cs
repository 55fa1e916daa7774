/*
 * Pins HashEncode's observable outputs: one exact encoded string, the range of a random number and
 * the shape of a generated security string.
 */
using System.Text.RegularExpressions;
using NetDiskPRJ.Common.DEncrypt;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class HashEncodeTests
    {
        [Fact]
        public void HashEncoding_WritesTheSha512OfTheUtf16TextAsDecimalBytesEachFollowedByO()
        {
            // The string is compared exactly, so a change in text encoding, hash or separator
            // breaks this test.
            Assert.Equal("173O216O184O21O77O247O167O52O210O148O122O152O31O78O97O197O54O103O16O214O16O4O14O91O84O137O77O16O6O232O146O131O203O160O130O40O126O213O221O76O37O205O170O90O245O109O36O171O159O190O220O86O137O113O48O176O181O243O229O12O127O158O230O223O",
                HashEncode.HashEncoding("abc"));
        }

        [Fact]
        public void GetRandomValue_StaysWithinOneToIntMaxValueLessOne()
        {
            // int.Parse throws on non-numeric text, which fails the test before the range check.
            int value = int.Parse(HashEncode.GetRandomValue());

            Assert.InRange(value, 1, int.MaxValue - 1);
        }

        [Fact]
        public void GetSecurity_Gives64NumbersEachFollowedByO()
        {
            // Anchors require exactly 64 groups of one to three digits, each ending in capital O.
            Assert.Matches("^([0-9]{1,3}O){64}$", HashEncode.GetSecurity());
        }
    }
}
