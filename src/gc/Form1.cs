/*
 * Builds the main window: a File menu that opens a file or exits, and a View menu whose items act
 * on the GraphView that fills the client area. Every open, from the command line or the menu, goes
 * through OpenFile. OpenFile hands the new graph to the view and rescales it. The View items then
 * work on that same graph through view.pGraph, so they depend on an earlier open having succeeded.
 */
using System;
using System.Windows.Forms;

namespace gc
{
    /// <summary>
    /// The main window. It joins the GraphDoc that reads a file to the GraphView that plots it.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Set only in OpenFile, and only after a read that returned points; stays null until then.
        /// </summary>
        GraphDoc doc;
        GraphView view;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem fullToolStripMenuItem;
        private ToolStripMenuItem modeToolStripMenuItem;
        private ToolStripMenuItem colorToolStripMenuItem;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An nTraces of 0 means the trace count is worked out from the file.
        /// </summary>
        public Form1(string fileName, int nTraces) : this()
        {
            // this() has already run InitializeComponent, so view exists before OpenFile gives it
            // a graph.
            OpenFile(fileName, nTraces);
        }

        private void InitializeComponent()
        {
            this.view = new GraphView();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullToolStripMenuItem,
            this.modeToolStripMenuItem,
            this.colorToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "View";
            this.fullToolStripMenuItem.Name = "fullToolStripMenuItem";
            this.fullToolStripMenuItem.Text = "Full";
            this.fullToolStripMenuItem.Click += new System.EventHandler(this.fullToolStripMenuItem_Click);
            this.modeToolStripMenuItem.Name = "modeToolStripMenuItem";
            this.modeToolStripMenuItem.Text = "Mode...";
            this.modeToolStripMenuItem.Click += new System.EventHandler(this.modeToolStripMenuItem_Click);
            this.colorToolStripMenuItem.Name = "colorToolStripMenuItem";
            this.colorToolStripMenuItem.Text = "Color";
            this.colorToolStripMenuItem.Click += new System.EventHandler(this.colorToolStripMenuItem_Click);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(640, 480);
            // The view is added first so that its Fill docks under the menu.
            this.Controls.Add(this.view);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "gc";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The file is read into a new GraphDoc, which replaces the shown one only when the read
        /// returns points, so a cancelled or failed open keeps the plot as it was.
        /// </summary>
        private void OpenFile(string fileName, int nTraces)
        {
            GraphDoc d = new GraphDoc();
            // A result of 0 or less changes nothing, so view.pGraph stays null until a read
            // succeeds, and the View menu's null checks rely on that.
            if (d.OpenFile(fileName, nTraces) > 0)
            {
                doc = d;
                // The view gets the document's graph object itself, not a copy made here, so later
                // changes through the view act on doc's graph.
                view.pGraph = doc.pGraph;
                view.FullWaves();
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The null name and zero count leave both the file and the trace count for
            // GraphDoc.OpenFile to settle; the window changes only if that returns points.
            OpenFile(null, 0);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        // The view's calls below need a graph, so they wait for the first file.
        private void fullToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (view.pGraph == null) return;
            view.FullWaves();
        }

        private void modeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (view.pGraph == null) return;
            view.ChangeMode();
            // ChangeMode only alters the view's settings; Invalidate queues a repaint so the
            // change shows.
            view.Invalidate();
        }

        private void colorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (view.pGraph == null) return;
            view.ChangeColorMode();
            view.Invalidate();
        }
    }
}
