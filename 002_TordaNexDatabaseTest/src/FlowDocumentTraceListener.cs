/*
 * Routes Trace output into a WPF FlowDocument. The constructor clears the document and adds one
 * paragraph that receives all the text; Write appends a run, and WriteLine appends text ending in
 * a newline. Calls from other threads are re-posted to the document's dispatcher, and empty
 * messages are dropped.
 */
using System;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Threading;

namespace TordaNex.DatabaseTest
{
    internal class FlowDocumentTraceListener : TraceListener
    {
        private FlowDocument Doc { get; }

        private Paragraph Paragraph { get; }

        public FlowDocumentTraceListener(FlowDocument doc) : base("FlowDocument")
        {
            Doc = doc;

            Doc?.Blocks.Clear();
            Doc?.Blocks.Add(Paragraph = new Paragraph());
        }

        public override void Write(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // With a null document there is no paragraph, so every write does nothing.
            if (Doc?.CheckAccess() == false)
            {
                Doc.Dispatcher?.InvokeAsync(() => { Write(message); }, DispatcherPriority.Send);
                return;
            }

            Paragraph?.Inlines.Add(new Run(message));
        }

        public override void WriteLine(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            if (Doc?.CheckAccess() == false)
            {
                Doc.Dispatcher?.InvokeAsync(() => { WriteLine(message); }, DispatcherPriority.Send);
                return;
            }

            Paragraph?.Inlines.Add(message + Environment.NewLine);
        }
    }
}
