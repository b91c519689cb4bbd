/*
 * xUnit tests that drive the program through Module1.Main, Form1, GraphDoc and GraphView, and
 * check the graph read from a file and the pixels drawn from it. Each test gets a fresh temp
 * folder, made in the constructor and deleted with its contents in Dispose. Helpers write binary
 * files of doubles and text files into it. Tests that meet a modal loop hook Application.Idle to
 * act on the open form, and unhook it in finally. Parallel runs are off because the tests share
 * static Windows Forms state such as Application.OpenForms and the Idle event.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using gc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GcTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own random folder.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public GcTests() { Directory.CreateDirectory(dir); }

    public void Dispose() { Directory.Delete(dir, true); }

    // Rows of x = 0..rows-1 followed by three traces: x*x, 10-x and x+0.5.
    string Dat(string name, int rows = 10, int extraDoubles = 0)
    {
        string path = Path.Combine(dir, name);
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            for (int i = 0; i < rows; i++)
            {
                // Each row is four 8-byte doubles, 32 bytes; with the default 10 rows the file is
                // 320 bytes.
                w.Write((double)i); w.Write((double)i * i); w.Write(10.0 - i); w.Write(i + 0.5);
            }
            // These doubles make a partial row at the end; 3 of them add 24 bytes, less than one
            // 32-byte row.
            for (int i = 0; i < extraDoubles; i++) w.Write(1.0);
        }
        return path;
    }

    string Txt(string name, string text)
    {
        string path = Path.Combine(dir, name);
        // Written as UTF-8 without a byte order mark, unlike the file in the culture test.
        File.WriteAllText(path, text);
        return path;
    }

    static GraphView ViewOf(Form form)
    {
        // Single throws unless exactly one GraphView is among the form's direct controls.
        return form.Controls.OfType<GraphView>().Single();
    }

    static Bitmap Draw(GraphView view)
    {
        Bitmap bmp = new Bitmap(view.Width, view.Height);
        // DrawToBitmap runs the view's paint into bmp at its current size; the caller disposes the
        // bitmap.
        view.DrawToBitmap(bmp, view.ClientRectangle);
        return bmp;
    }

    static void Drag(GraphView view, MouseButtons button, int x1, int y1, int x2, int y2)
    {
        // OnMouseDown and OnMouseUp raise the events that GraphView handles, as a real drag does.
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // Invoke dispatches virtually, so any GraphView override runs; the button goes down at
        // (x1, y1) and comes up at (x2, y2) with no move between.
        typeof(Control).GetMethod("OnMouseDown", flags).Invoke(view, new object[] { new MouseEventArgs(button, 1, x1, y1, 0) });
        typeof(Control).GetMethod("OnMouseUp", flags).Invoke(view, new object[] { new MouseEventArgs(button, 1, x2, y2, 0) });
    }

    /// <summary>
    /// A missing file, a count that is not a number, one past Int32.MaxValue (2147483647), and a
    /// count of 0.
    /// </summary>
    [Theory]
    [InlineData("missing.txt")]
    [InlineData("data.txt", "abc")]
    [InlineData("data.txt", "99999999999")]
    [InlineData("data.txt", "0")]
    public async Task Main_EndsAtOnceWithExitCodeZeroOnBadArguments(params string[] args)
    {
        Txt("data.txt", "0 1\n1 2\n");
        // Only the file name becomes a full path; the count, if any, is passed as written.
        args[0] = Path.Combine(dir, args[0]);
        // A window would keep Main in Application.Run.
        Task<int> run = Task.Run(() => Module1.Main(args));
        // WhenAny returns whichever task ends first, so a Main stuck for 20 seconds fails the
        // assert instead of hanging.
        Assert.Same(run, await Task.WhenAny(run, Task.Delay(20000)));
        Assert.Equal(0, await run);
    }

    [Fact]
    public void Main_OpensFileWithTheGivenTraceCount()
    {
        string path = Dat("a.dat");
        CGraph shown = null;
        EventHandler idle = (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault();
            // Idle can fire before the form is open; the handler then waits for a later Idle.
            if (form == null) return;
            shown = ViewOf(form).pGraph;
            // The graph is taken before closing, so Main can return its exit code.
            form.Close();
        };
        Application.Idle += idle;
        try
        {
            Assert.Equal(0, Module1.Main(new[] { path, "3" }));
        }
        finally
        {
            Application.Idle -= idle;
        }
        // 3 traces come from the argument and 10 rows from Dat's defaults.
        Assert.Equal(3, shown.ntraces);
        Assert.Equal(10, shown.npts);
    }

    [Fact]
    public void Form1_HoldsTheFilesGraphInItsView()
    {
        // Three rows of three columns, split on one or two spaces, give x and 2 traces; W[2].A[1]
        // is row 1's third value, 4, and XPEnd is the last index, 2.
        using (Form1 form = new Form1(Txt("a.txt", "0 1  2\n1 3 4\n2 5 6\n"), 0))
        {
            CGraph g = ViewOf(form).pGraph;
            Assert.Equal(2, g.ntraces);
            Assert.Equal(3, g.npts);
            Assert.Equal(4, g.W[2].A[1]);
            Assert.Equal(2, g.XPEnd);
        }
    }

    [Fact]
    public void Form1_WithoutAGraph_ViewMenuDoesNothing()
    {
        using (Form1 form = new Form1(Txt("one.txt", "1\n2\n3\n"), 0))
        {
            Assert.Null(ViewOf(form).pGraph);
            ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                // The test passes if Full and Color return without throwing while no graph is
                // held.
                if (item.Text != "Mode...") item.PerformClick();
            }
        }
    }

    [Fact]
    public void OpenFile_CountsTheTracesOfADatFile()
    {
        GraphDoc doc = new GraphDoc();
        // A count of 0 is worked out as 3 from the file; W[1].A[9] = 9*9 = 81, W[2].A[2] = 10-2 =
        // 8, W[3].A[4] = 4+0.5.
        Assert.Equal(10, doc.OpenFile(Dat("a.dat"), 0));
        CGraph g = doc.pGraph;
        Assert.Equal(3, g.ntraces);
        Assert.Equal(81, g.W[1].A[9]);
        Assert.Equal(8, g.W[2].A[2]);
        Assert.Equal(4.5, g.W[3].A[4]);
    }

    [Fact]
    public void OpenFile_ReadsOnlyFullRows()
    {
        GraphDoc doc = new GraphDoc();
        // With 3 traces a row is 4 doubles, so the 3 trailing doubles are dropped, and the last x
        // is 9.
        Assert.Equal(10, doc.OpenFile(Dat("partial.dat", 10, 3), 3));
        Assert.Equal(9, doc.pGraph.W[0].A[9]);
        // Three doubles alone make no full row.
        Assert.Equal(0, doc.OpenFile(Dat("short.dat", 0, 3), 3));
        // No trace count, as when the "Input No. of traces:" dialog is cancelled.
        Assert.Equal(0, new GraphDoc().ReadBinaryDataFile(Dat("b.dat"), 0));
    }

    [Fact]
    public void OpenFile_ReturnsZeroForAOneColumnTextFile()
    {
        // A single column is x with no trace to plot.
        Assert.Equal(0, new GraphDoc().OpenFile(Txt("one.txt", "1\n2\n3\n"), 0));
    }

    [Fact]
    public void OpenFile_ReadsTextAsWrittenInAnyCulture()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // de-DE writes decimals with a comma, so a read that used the current culture would
        // misread "0.5".
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // A byte order mark, tabs, decimal points and a row with one value too many.
            string path = Path.Combine(dir, "tabs.txt");
            File.WriteAllText(path, "0\t0.5 1\n1\t1.5\t2\t9\n", new UTF8Encoding(true));
            GraphDoc doc = new GraphDoc();
            // The second row's fourth value, 9, is dropped; the first row's three columns set the
            // width.
            Assert.Equal(2, doc.OpenFile(path, 0));
            Assert.Equal(new[] { 0.0, 1.0 }, doc.pGraph.W[0].A);
            Assert.Equal(new[] { 0.5, 1.5 }, doc.pGraph.W[1].A);
            Assert.Equal(new[] { 1.0, 2.0 }, doc.pGraph.W[2].A);
            // A value that is not a number, such as a row of column names, fails the read.
            Assert.Equal(0, new GraphDoc().OpenFile(Txt("names.txt", "x y\n0 1\n"), 0));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Mode_ShowsTheListedTracesAndDropsBadItems()
    {
        using (Form1 form = new Form1(Dat("a.dat"), 0))
        {
            CGraph g = ViewOf(form).pGraph;
            Exception error = null;
            EventHandler idle = (s, e) =>
            {
                ModeDialog md = Application.OpenForms.OfType<ModeDialog>().FirstOrDefault();
                if (md == null) return;
                // An exception left to the dialog's message loop would stop the test there.
                try
                {
                    // Of these items only "2" names a trace; "x", "-1" and "3-" are expected to be
                    // dropped.
                    md.Controls.OfType<TextBox>().Single().Text = "2, x, -1, 3-";
                    md.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }
                catch (Exception ex)
                {
                    error = ex;
                    md.Close();
                }
            };
            Application.Idle += idle;
            try
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
                // The click returns only after the dialog closes; the Idle handler fills it in
                // during the dialog's loop.
                menu.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "Mode...").PerformClick();
            }
            finally
            {
                Application.Idle -= idle;
            }
            Assert.Null(error);
            // W[0] and every unlisted trace end hidden, and only trace 2 is shown.
            Assert.Equal(new[] { false, false, true, false }, g.W.Select(w => w.visible));
        }
    }

    [Fact]
    public void Paint_DrawsTracesWhereTheScalesPutTheirSamples()
    {
        using (Form1 form = new Form1(Dat("a.dat"), 0))
        {
            GraphView view = ViewOf(form);
            using (Bitmap bmp = Draw(view))
            {
                for (int i = 0; i < 10; i++)
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(view.cXScale(i), view.cYScale(i * i)).ToArgb());
                // Larger values map to smaller pixel rows, so they are drawn higher.
                Assert.True(view.cYScale(81) < view.cYScale(0));
            }
            // View > Color draws trace 2 in green.
            ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
            menu.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "Color").PerformClick();
            using (Bitmap bmp = Draw(view))
            {
                for (int i = 0; i < 10; i++)
                    Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(view.cXScale(i), view.cYScale(10 - i)).ToArgb());
            }
        }
    }

    [Fact]
    public void Paint_DrawsAConstantTrace()
    {
        using (Form1 form = new Form1(Txt("const.txt", "0 5\n1 5\n2 5\n"), 0))
        {
            GraphView view = ViewOf(form);
            Bitmap bmp = null;
            // A paint that never ends would leave this thread running.
            Thread paint = new Thread(() => bmp = Draw(view)) { IsBackground = true };
            paint.Start();
            // Join waits up to 20 seconds and returns false if the paint is still running.
            Assert.True(paint.Join(20000));
            using (bmp)
            {
                int y = view.cYScale(5);
                // With every value 5 the y range has no span; the line is still expected inside
                // the plot, between rows 50 and 250.
                Assert.InRange(y, 50, 250);
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(view.cXScale(1), y).ToArgb());
            }
        }
    }

    [Fact]
    public void Drag_ZoomsAndFullShowsAllAgain()
    {
        using (Form1 form = new Form1(Dat("a.dat"), 0))
        {
            GraphView view = ViewOf(form);
            CGraph g = view.pGraph;
            // Only the paint is wanted before the drags; the bitmap is thrown away.
            Draw(view).Dispose();

            // Dragged right to left from x 5.2 to 1.8; the samples inside, x 2 to 5, become the
            // shown points.
            Drag(view, MouseButtons.Left, view.cXScale(5.2), 100, view.cXScale(1.8), 100);
            Assert.Equal(2, g.XPStart);
            Assert.Equal(5, g.XPEnd);
            Assert.InRange(g.XMin, 1.7, 1.9);
            Assert.InRange(g.XMax, 5.1, 5.3);

            // A right-button drag sets the y range from 20 to 50, whichever end is lower.
            Drag(view, MouseButtons.Right, 50, view.cYScale(20), 50, view.cYScale(50));
            Assert.InRange(g.YMin, 19, 21);
            Assert.InRange(g.YMax, 49, 51);

            view.FullWaves();
            Assert.Equal(0, g.XPStart);
            Assert.Equal(9, g.XPEnd);
            Assert.Equal(9, g.XMax);
            // 81 is the largest value of any trace, from 9*9; the others peak at 10 and 9.5.
            Assert.Equal(81, g.YMax);
        }
    }
}
