/*
 * Shows the waves of a shared CGraph as line plots on a Panel. Each paint maps the graph's current
 * x and y range onto a plot rectangle inside the client area, then draws the frame, the tick
 * labels and every visible trace against the x-axis wave. Dragging the mouse draws a dashed
 * rubber-band frame on the screen. Releasing the left button narrows the x range to the dragged
 * span, releasing the right button narrows the y range, and either one then repaints. The scale
 * fields that paint sets are what the mouse handlers and cXScaleBackInt use to turn pixels back
 * into data values, so a paint must have run before they give meaningful results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace gc
{
    public partial class GraphView : Panel
    {
        /// <summary>
        /// Paint and the mouse-up and mouse-move handlers do nothing while this is null.
        /// </summary>
        public CGraph pGraph;

        /// <summary>
        /// penDownFlag is true from a mouse down until the next mouse up. originPoint is the press
        /// point in client coordinates, and startPoint is the same point in screen coordinates,
        /// because DrawReversibleFrame draws in screen coordinates. theRectangle is the last frame
        /// drawn, kept so that drawing it again erases it.
        /// </summary>
        protected bool penDownFlag;
        protected bool lineDrawn;
        protected Point originPoint;
        protected Point endPoint;
        protected Point startPoint;
        protected Rectangle theRectangle;

        /// <summary>
        /// Set by each paint and read by cXScale, cYScale and their inverses: pixels per data unit,
        /// the plot's left and bottom pixel, and the range actually drawn after widening.
        /// </summary>
        protected double cXScaleFactor;
        protected double cYScaleFactor;
        protected int cXOffset;
        protected int cYOffset;
        protected double rXMin, rXMax;
        protected double rYMin, rYMax;

        protected bool m_bMultiColor;

        public GraphView()
        {
            bool ok = false;
            // If InitializeComponent throws, the finally block disposes the panel before the
            // exception leaves the constructor.
            try
            {
                InitializeComponent();
                pGraph = null;
                penDownFlag = false;
                lineDrawn = false;
                m_bMultiColor = false;
                ok = true;
            }
            finally
            {
                if (!ok) base.Dispose(true);
            }
        }

        private void InitializeComponent()
        {
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = SystemColors.Control;
            this.Dock = DockStyle.Fill;
            this.ResizeRedraw = true;
            this.Name = "GraphView";
            this.TabIndex = 1;
            this.MouseDown += new MouseEventHandler(this.GraphView_MouseDown);
            this.MouseUp += new MouseEventHandler(this.GraphView_MouseUp);
            this.MouseMove += new MouseEventHandler(this.GraphView_MouseMove);
            this.Paint += new PaintEventHandler(this.GraphView_Paint);
        }

        private void GraphView_MouseDown(object sender, MouseEventArgs e)
        {
            penDownFlag = true;
            Point p0 = e.Location; originPoint = p0;
            Control c = sender as Control;
            // The screen position is kept because the rubber-band frame is drawn in screen
            // coordinates.
            Point p = new Point(e.X, e.Y);
            Point p2 = c.PointToScreen(p); startPoint = p2;
        }

        private void GraphView_MouseUp(object sender, MouseEventArgs e)
        {
            if (pGraph != null && penDownFlag)
            {
                int npx1, npx2, npy1, npy2;
                Color c = this.BackColor;
                // A reversible frame drawn a second time in the same place restores the screen, so
                // this erases the last rubber band.
                ControlPaint.DrawReversibleFrame(theRectangle, c, FrameStyle.Dashed);

                theRectangle = new Rectangle(0, 0, 0, 0);
                lineDrawn = false;
                penDownFlag = false;

                Point p = e.Location;
                endPoint = p;

                if (e.Button == MouseButtons.Left)
                {
                    npx1 = originPoint.X;
                    npx2 = endPoint.X;
                    // A drag with no horizontal extent returns without a repaint, although the
                    // drag state has already been reset above.
                    if (npx1 == npx2) return;
                    if (npx1 > npx2)
                    {
                        int temp = npx1;
                        npx1 = npx2;
                        npx2 = temp;
                    }

                    // For example, with rXMin 0, 50 pixels per unit and the plot's left edge at
                    // 70, pixels 120 and 270 give an x range of 1 to 4.
                    pGraph.XMin = cXScaleBack(npx1);
                    pGraph.XMax = cXScaleBack(npx2);
                    pGraph.findXRange(pGraph.XMin, pGraph.XMax);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    npy1 = originPoint.Y;
                    npy2 = endPoint.Y;
                    if (npy1 == npy2) return;
                    if (npy1 > npy2)
                    {
                        int temp = npy1;
                        npy1 = npy2;
                        npy2 = temp;
                    }
                    // Screen y grows downward, so the smaller pixel y, the higher point on the
                    // screen, becomes YMax.
                    pGraph.YMax = cYScaleBack(npy1);
                    pGraph.YMin = cYScaleBack(npy2);
                }

                // A release with any other button also repaints, with the range unchanged.
                this.Invalidate();
            }
        }

        private void GraphView_MouseMove(object sender, MouseEventArgs e)
        {
            if (pGraph != null && penDownFlag)
            {
                Color c = this.BackColor;
                // The previous frame is erased before the new one is drawn, so only one frame is
                // visible at a time.
                ControlPaint.DrawReversibleFrame(theRectangle, c, FrameStyle.Dashed);

                Point p = e.Location; endPoint = p;
                // The frame starts at the screen-space press point, and its size is the
                // client-space distance dragged, so it is negative when the drag goes left or up.
                theRectangle = new Rectangle(startPoint.X, startPoint.Y, endPoint.X - originPoint.X, endPoint.Y - originPoint.Y);

                c = this.BackColor;
                ControlPaint.DrawReversibleFrame(theRectangle, c, FrameStyle.Dashed);


            }
        }

        /// <summary>
        /// Maps the range that pGraph shows onto a plot rectangle inside the client area, with a
        /// margin for the tick labels, then draws the frame, the ticks and the traces.
        /// </summary>
        private void GraphView_Paint(object sender, PaintEventArgs e)
        {
            if (pGraph == null) return;
            Graphics g = e.Graphics;

            rXMin = pGraph.XMin;
            rXMax = pGraph.XMax;
            rYMin = pGraph.YMin;
            rYMax = pGraph.YMax;
            // A range of zero width, such as a constant trace, is widened around its value.
            if (rXMax == rXMin) { rXMin -= 0.5; rXMax += 0.5; }
            if (rYMax == rYMin) { rYMin -= 0.5; rYMax += 0.5; }

            Rectangle rc = ClientRectangle;
            // The plot leaves 70 pixels on the left and 15 on top, and 20 on the right and 30 at
            // the bottom, for the tick labels.
            Rectangle plot = new Rectangle(rc.Left + 70, rc.Top + 15, rc.Width - 90, rc.Height - 45);
            cXOffset = plot.Left;
            cYOffset = plot.Bottom;
            // For example, a plot 500 pixels wide showing x from 0 to 10 gives 50 pixels per unit.
            cXScaleFactor = plot.Width / (rXMax - rXMin);
            cYScaleFactor = plot.Height / (rYMax - rYMin);

            g.DrawRectangle(Pens.Black, plot);
            DrawTicks(g, plot, rXMin, rXMax, true);
            DrawTicks(g, plot, rYMin, rYMax, false);
            DrawTrace(g);
        }

        /// <summary>
        /// Draws a tick with its value at every multiple of AutoRange's step within the range,
        /// below the plot for x and left of it for y.
        /// </summary>
        private void DrawTicks(Graphics g, Rectangle plot, double min, double max, bool xAxis)
        {
            // The bounds are ordered first, so AutoRange always receives a positive span.
            double lo = Math.Min(min, max), hi = Math.Max(min, max);
            double step = AutoRange(lo, hi);
            // The small tolerance keeps a tick that lands exactly on the upper bound from being
            // lost to rounding.
            for (double n = Math.Ceiling(lo / step); n * step <= hi + step * 1e-9; n++)
            {
                string s = (n * step).ToString("G6");
                SizeF size = g.MeasureString(s, Font);
                if (xAxis)
                {
                    int ix = cXScale(n * step);
                    g.DrawLine(Pens.Black, ix, plot.Bottom, ix, plot.Bottom + 5);
                    g.DrawString(s, Font, Brushes.Black, ix - size.Width / 2, plot.Bottom + 6);
                }
                else
                {
                    int iy = cYScale(n * step);
                    g.DrawLine(Pens.Black, plot.Left - 5, iy, plot.Left, iy);
                    g.DrawString(s, Font, Brushes.Black, plot.Left - 6 - size.Width, iy - size.Height / 2);
                }
            }
        }

        /// <summary>
        /// Rounds to the nearest pixel by adding 0.5 before truncating. For example, x 4 with rXMin
        /// 0, 50 pixels per unit and offset 70 gives pixel 270.
        /// </summary>
        public int cXScale(double x)
        {
            return (int)((x - rXMin) * cXScaleFactor + 0.5) + cXOffset;
        }
        public int cYScale(double y)
        {
            // Pixel y is measured up from the plot's bottom edge. For example, y 5 with rYMin 0,
            // 20 pixels per unit and a bottom at 400 gives pixel 300.
            return cYOffset - (int)((y - rYMin) * cYScaleFactor + 0.5);
        }

        /// <summary>
        /// Picks a tick step from the sequence 10, 5, 2, 1 times a power of ten, shrinking it until
        /// the span holds at least three steps. For example, for 0 to 10, dd starts at 10, then
        /// goes to 5 and then to 2, so the ticks fall at 0, 2, 4, 6, 8 and 10. The span must be
        /// positive.
        /// </summary>
        public double AutoRange(double ZMin, double ZMax)
        {
            // calculate auto range based on given value
            double dd;
            double dh;
            dh = ZMax - ZMin;
            // The cast truncates toward zero, so a span of 0.05 starts at 0.1 rather than 0.01,
            // and the loop below then shrinks it to 0.01.
            double sf = (int)Math.Log10(dh);
            dd = Math.Pow(10, sf);

            if (dh / dd < 3)
            {
                double d;
                do
                {
                    dd = dd * 0.5;
                    if (dh / dd >= 3) break;
                    dd = dd * 0.4;
                    if (dh / dd >= 3) break;
                    dd = dd * 0.5;
                    d = dh / dd;
                } while (d < 3 && (dh / dd) < 3);
            }
            return dd;
        }

        /// <summary>
        /// Exact inverse of cXScale without the rounding, so it returns a fractional data value.
        /// For example, pixel 270 gives 4 with the numbers above.
        /// </summary>
        public double cXScaleBack(int ix)
        {
            return (ix - cXOffset) / cXScaleFactor + rXMin;
        }

        public double cYScaleBack(int iy)
        {
            return ((cYOffset - iy) / cYScaleFactor) + rYMin;
        }

        /// <summary>
        /// Turns a pixel into a sample index. It first guesses the index as if the x samples were
        /// evenly spaced from XOrigin in steps of XDelta, clamps the guess into range, and then
        /// walks forward to the first sample not below the target. It never walks backward, and it
        /// relies on ascending x values.
        /// </summary>
        public int cXScaleBackInt(int ix)
        {
            int npx;
            double ddx = cXScaleBack(ix);
            npx = (int)((ddx - pGraph.XOrigin) / pGraph.XDelta);
            if (npx < 0) npx = 0;
            int npts = pGraph.npts;
            if (npx >= npts) npx = npts - 1;

            double[] x = pGraph.W[pGraph.XAxisNo].A;
            // For example, with XOrigin 0 and XDelta 0.1, a target of 0.35 guesses index 3. If
            // x[3] is 0.3, the walk moves on to index 4.
            if (x[npx] < ddx)
            {
                for (int i = npts - 1; npx < i; )
                {
                    npx++;
                    if (x[npx] >= ddx) break;
                }
            }

            if (npx < 0) npx = 0;
            if (npx >= npts) npx = npts - 1;

            return npx;
        }

        public void DrawTrace(Graphics g)
        {
            CGraph pg = pGraph;
            int i, j, ix, iy;
            double dx, dy;
            // Graph Line Color
            int k = (m_bMultiColor == false ? 1 : 8);

            // One red pen is used in single-color mode. In multi-color mode there are eight pens,
            // the first still red.
            Pen[] MyPenc = new Pen[k];
            for (int nk = 0; nk < k; nk++) MyPenc[nk] = new Pen(Color.Red);

            if (m_bMultiColor)
            {
                // colors
                MyPenc[1].Color = Color.Green;
                MyPenc[2].Color = Color.Blue;
                MyPenc[3].Color = Color.Orange;
                MyPenc[4].Color = Color.DarkBlue;
                MyPenc[5].Color = Color.Yellow;
                MyPenc[6].Color = Color.Purple;
                MyPenc[7].Color = Color.Gray;
            }

            int npoints = 0;
            int oldix = -1000;
            int oldiy = -1000;
            double[] xData = pg.W[pg.XAxisNo].A;

            Point[] ppp = null;

            int maxnl = 1024 * 16;

            Pen pen = MyPenc[0];
            // Wave 0 is never drawn as a trace, because the loop starts at 1, and the x-axis wave
            // is skipped below.
            for (j = 1; j < pg.nwaves; j++)
            {
                if (m_bMultiColor)
                {
                    // In multi-color mode, trace j takes pen (j - 1) mod 8, so wave 9 takes red
                    // again.
                    pen = MyPenc[(j - 1) % 8];
                }
                else
                {
                    pen = MyPenc[0];
                }

                if (pg.W[j].visible && j != pg.XAxisNo)
                {
                    
                    ppp = new Point[maxnl];
                    

                    npoints = 0;

                    double[] yData = pg.W[j].A;

                    // Only the window of Points samples from XPStart is drawn.
                    int iend = pg.XPStart + pg.Points;
                    for (i = pg.XPStart; i < iend; i++)
                    {
                        dx = xData[i];
                        #region dx CLIP
                        // Values outside the shown range are pinned to it, so an off-range part of
                        // a trace runs along the plot's border.
                        if (dx > rXMax)
                            dx = rXMax;
                        else if (dx < rXMin)
                            dx = rXMin;
                        #endregion
                        ix = cXScale(dx);

                        dy = yData[i];
                        #region dy CLIP
                        if (dy > rYMax)
                            dy = rYMax;
                        else if (dy < rYMin)
                            dy = rYMin;
                        #endregion
                        iy = cYScale(dy);

                        // A sample that maps to the same pixel as the previous kept point is
                        // dropped, which keeps dense data to at most one point per pixel step.
                        if (ix != oldix || iy != oldiy)
                        {
                            oldix = ix;
                            ppp[npoints].X = ix;
                            oldiy = iy;
                            ppp[npoints++].Y = iy;
                        }

                        // When the buffer of 16384 points fills, it is drawn, and the last point
                        // starts the next batch, so the polyline stays joined across batches.
                        if (npoints >= maxnl)
                        {
                            g.DrawLines(pen, ppp);
                            ppp[0].X = ix;
                            npoints = 1;
                            ppp[0].Y = iy;
                        }
                    }

                    // The array is trimmed so that DrawLines sees only the points filled in for
                    // this wave.
                    Array.Resize<Point>(ref ppp, npoints);
                    g.DrawLines(pen, ppp);
                    ppp = null;
                    
                }
            }

            // Every pen created above is disposed after all traces are drawn.
            for (int nk = 0; nk < k; nk++)
            {
                MyPenc[nk]?.Dispose();
            }
        }

        public void FullWaves()
        {
            // FullGraph resets the graph's view, and the repaint shows the result.
            this.pGraph.FullGraph();
            this.Invalidate();
        }

        // mode setting by dialog prompt
        public void ChangeMode()
        {
            ModeDialog md = new ModeDialog(pGraph);
            md.ShowDialog();

            if (md.ResultOK)
            {
                CGraph g = pGraph;
                Wave[] sw = g.W;
                g.XOrigin = sw[g.XAxisNo].aMin;
                // XDelta is the mean sample spacing of the new x-axis wave. For example, values
                // from 0 to 9.9 over 100 points give 0.1. cXScaleBackInt relies on this value to
                // guess an index.
                g.XDelta = (sw[g.XAxisNo].aMax - sw[g.XAxisNo].aMin) / (g.npts - 1);

                // With wave 0 as the x axis, the current sample window is kept, and the x range
                // runs from its first sample to its last.
                if (g.XAxisNo == 0)
                {
                    g.XMin = sw[0].A[g.XPStart];
                    g.XMax = sw[g.XAxisNo].A[g.Points-1 + g.XPStart];
                }
                else
                {
                    // With any other wave as the x axis, the window is reset to all points and the
                    // x range to that wave's full minimum and maximum. No repaint is requested
                    // here.
                    g.XPStart = 0;
                    pGraph.Points = pGraph.npts;
                    CGraph g2 = pGraph;
                    g2.XMin = sw[g2.XAxisNo].aMin;
                    g2.XMax = sw[g2.XAxisNo].aMax;
                }
            }
        }

        public void ChangeColorMode()
        {
            // The change shows at the next paint.
            m_bMultiColor = !m_bMultiColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }


    }
}
