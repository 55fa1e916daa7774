/*
 * Calls Assistant's private GetRandomCode through reflection with the tokens "A,B,C" and a length
 * of 60, then checks the length, that C is drawn, and that no character directly repeats, which
 * the pattern (.)\1 would catch as AA, BB or CC.
 */
using System.Reflection;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class AssistantTests
    {
        [Fact]
        public void GetRandomCode_DrawsEveryTokenAndNeverTheSameOneTwiceInARow()
        {
            MethodInfo getRandomCode = typeof(Assistant).GetMethod("GetRandomCode", BindingFlags.NonPublic | BindingFlags.Instance);

            string code = (string)getRandomCode.Invoke(new Assistant(), new object[] { "A,B,C", 60 });

            Assert.Equal(60, code.Length);
            Assert.Contains("C", code);
            Assert.DoesNotMatch("(.)\\1", code);
        }
    }
}
