/*
 * Sends Trace output into a string and calls four history queries on an image with a zero handle.
 * Each query should return its failure value and write one log line.
 */
using BGR.Interop.classes;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace BGR.Tests
{
    public class ImageProcessorObjectTests
    {
        [Fact]
        public void HistoryQueriesReportAndLogFailedEngineCalls()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                var image = new BGR_ImageProcessorObject(IntPtr.Zero, null);

                Assert.False(image.HasUnsavedChanges());
                Assert.Equal(-1, image.CommandNeedsUndo(1));
                Assert.Equal(-1, image.RevertHistoryToId(1));
                Assert.Equal(-1, image.HasAlreadyEffect(1));
            }
            finally
            {
                // Removing the listener in finally keeps it from outliving the test even when an
                // assertion fails.
                Trace.Listeners.Remove(listener);
            }

            // TextWriterTraceListener writes each entry as "category: message", where the category
            // is the logger's full class name, so four lines are expected.
            Assert.Equal(4, Regex.Matches(log.ToString(), "^BGR.Interop.classes.BGR_ImageProcessorObject: ", RegexOptions.Multiline).Count);
        }
    }
}
