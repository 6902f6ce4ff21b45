/*
 * Exercises the shell extensions outside Explorer. HirPreviewHandler is given a stream and asked
 * for a thumbnail, and ExplorerExample.exe is run under Mono to list the context menu and invoke
 * one entry.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using WindowsFilePreviewLib;
using Xunit;

namespace IRViewer.Tests
{
    public class ShellExtensionTests
    {
        [Fact]
        public void ThumbnailKeepsTheAspect()
        {
            HirPreviewHandler handler = new HirPreviewHandler();
            handler.Initialize(File.OpenRead(HirFile.Write(400, 300, delegate { return 20f; })));
            // A 400x300 picture asked for at 100 gets 100 on its longer side and 300*100/400 = 75
            // on the other.
            Bitmap thumbnail = handler.GetThumbnail(100);
            Assert.Equal(new Size(100, 75), thumbnail.Size);
        }

        [Fact]
        public void FileThatIsNoPictureGivesNoThumbnailAndIsLogged()
        {
            // Console.Error is swapped so the handler's log can be captured. The finally block
            // restores it even when the assert fails.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                HirPreviewHandler handler = new HirPreviewHandler();
                // Eight bytes that are no .hir picture must give a null thumbnail rather than an
                // exception.
                handler.Initialize(new MemoryStream(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
                Assert.Null(handler.GetThumbnail(100));
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("HirPreviewHandler", log.ToString());
        }

        [Fact]
        public void MenuFromConfigStartsTheToolWithTheSelection()
        {
            string log = Path.Combine(Installed.Bin, "winUpDataIR.log");
            // The old log is deleted so the wait below only sees this run's output.
            File.Delete(log);

            // Lists the menu, then invokes Convert1 on two paths, one containing a space.
            string menu = Installed.Run(Path.Combine(Installed.ShellEx, "ExplorerExample.exe"), "menu Convert1 /tmp/a.hir \"/tmp/b c.hir\"");

            Assert.Contains("  Convert0: ", menu);
            Assert.Contains("  Report1: ", menu);
            // The log appears after the tool returns. This polls for up to 100 x 100 ms, then
            // waits 200 ms more for the write to finish.
            for (int i = 0; i < 100 && !File.Exists(log); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            // Each selected path arrives quoted and followed by a bar.
            Assert.Equal("Convert1 \"/tmp/a.hir\"|\"/tmp/b c.hir\"|", File.ReadAllText(log).Trim());
        }
    }
}
