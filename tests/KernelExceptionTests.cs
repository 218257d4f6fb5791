/*
 * Checks that KernelException.CreateFromCOMException turns a COM error whose message is a kernel
 * error XML document into a typed exception, and hands back the original COM exception when the
 * message isn't XML.
 */
using System.Runtime.InteropServices;
using Tridion.ContentManager;
using Xunit;

namespace Tests
{
    public class KernelExceptionTests
    {
        [Fact]
        public void KernelErrorDocumentBecomesTypedException()
        {
            COMException comException = new COMException(
                "<tcm:Error xmlns:tcm=\"http://www.tridion.com/ContentManager/5.0\" Category=\"Data\">" +
                "<tcm:Line>first line</tcm:Line><tcm:Line Cause=\"true\">Item tcm:1-99 does not exist.</tcm:Line></tcm:Error>",
                unchecked((int)0x8004032A));

            // The result is typed as ItemDoesNotExistException, and its message carries the line
            // marked Cause="true" but not the earlier line.
            ItemDoesNotExistException exception = Assert.IsType<ItemDoesNotExistException>(KernelException.CreateFromCOMException(comException));

            Assert.Contains("Item tcm:1-99 does not exist.", exception.Message);
            Assert.DoesNotContain("first line", exception.Message);
        }

        [Fact]
        public void MessageThatIsNotXmlLeavesTheComExceptionAsItIs()
        {
            COMException comException = new COMException("plain failure", unchecked((int)0x8004032A));

            // The same instance is returned, not a wrapped copy.
            Assert.Same(comException, KernelException.CreateFromCOMException(comException));
        }
    }
}
