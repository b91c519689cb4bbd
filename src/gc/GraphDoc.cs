using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace gc
{
    public partial class GraphDoc : IDisposable
    {
        public CGraph pGraph;
        public GraphDoc()
        {
            pGraph = new CGraph();
        }

        /// <summary>
        /// Shows a file dialog when no name is given. An nTraces of 0 means the trace count is
        /// worked out from the file. Returns the point count, or 0 on cancel, an unknown extension
        /// or a failed read.
        /// </summary>
        public int OpenFile(string sFileName, int nTraces)
        {
            if (sFileName == null)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "dat files (*.dat)|*.dat|All files (*.*)|*.*";
                dlg.FilterIndex = 2;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() != DialogResult.OK)
                    return 0;
                sFileName = dlg.FileName;
            }
            int retcode = 0;
            // The match is on ".dat" anywhere in the name, so it is tested before ".txt".
            if (sFileName.Contains(".dat") )
            {
                int m;
                if(nTraces==0)
                    m= CountTraceNumberB(sFileName);
                else
                    m= nTraces;

                retcode = ReadBinaryDataFile(sFileName, m);
            }
            else if (sFileName.Contains(".txt"))
            {
                int m;
                if (nTraces == 0)
                    m = CountTraceNumberT(sFileName);
                else
                    m = nTraces;

                retcode = ReadTextDataFile(sFileName, m);
            }


            if (retcode <= 0) return 0;

            // Column 0 is taken as the x axis after every load. XDelta assumes even spacing, for
            // example aMin 0, aMax 10 and npts 11 give a step of 1.
            pGraph.XAxisNo = 0;
            pGraph.FindMinMax();
            pGraph.XOrigin = pGraph.W[0].aMin;
            pGraph.XDelta = (pGraph.W[0].aMax - pGraph.W[0].aMin) / (pGraph.npts - 1);
            pGraph.XPStart = 0;
            pGraph.XMin = pGraph.W[0].aMin;
            pGraph.XMax = pGraph.W[0].aMax;

            return retcode;

        }

        /// <summary>
        /// Makes two passes over the file. The first counts lines, which sets npts. The second
        /// parses each line into one value per wave, with a decimal point whatever the culture,
        /// and values past the last wave are left out. Returns 0 when a value is not a number.
        /// </summary>
        public int ReadTextDataFile(String strFileName, int nt)
        {
            int npts;
            StreamReader sr = new StreamReader(strFileName);

            npts = 0;
            if (sr.ReadLine() != null)
            {
                do
                {
                    npts++;
                } while (sr.ReadLine() != null);

                if (npts == 0) return 0;
            }
            else
            {
                sr.Close();
                return 0;
            }

            // A new reader starts the second pass, so that a byte order mark is skipped again.
            sr.Close();
            sr = new StreamReader(strFileName);
            pGraph.ntraces = nt;
            // One extra wave is allocated because column 0 holds x.
            pGraph.nwaves = nt + 1;
            pGraph.npts = npts;
            if (pGraph.MakeWaves() < 0)
            {
                sr.Close();
                return 0;
            }

            for (int ndata = 0; ndata < pGraph.npts; ndata++)
            {
                // Splitting on each white-space character, as CountTraceNumberT counts, leaves empty
                // pieces where they repeat. Those are skipped, so nwave counts only real values.
                string[] words = sr.ReadLine().Split((char[])null);
                int nwave = 0;
                for (int n = 0; n < words.Length && nwave < pGraph.nwaves; ++n)
                {
                    string sx = words[n];
                    if (sx.Length > 0)
                    {
                        if (!double.TryParse(sx, NumberStyles.Float | NumberStyles.AllowThousands,
                                CultureInfo.InvariantCulture, out pGraph.W[nwave].A[ndata]))
                        {
                            sr.Close();
                            return 0;
                        }
                        nwave++;
                    }
                }
            }

            sr.Close();

            return npts;
        }

        /// <summary>
        /// Reads 8-byte doubles row by row, each row x followed by nt traces, as CountTraceNumberB
        /// expects. A last, partial row is left out. Returns npts, or 0 when no full row is there
        /// or nt is 0.
        /// </summary>
        public int ReadBinaryDataFile(String strFileName, int nt)
        {
            using (BinaryReader br = new BinaryReader(new FileStream(strFileName, FileMode.Open, FileAccess.Read)))
            {
                int npts = (int)(br.BaseStream.Length / 8 / (nt + 1));
                pGraph.ntraces = nt;
                pGraph.nwaves = nt + 1;
                pGraph.npts = npts;
                // MakeWaves refuses a file with no full row (npts 0) and a trace count of 0.
                if (pGraph.MakeWaves() < 0) return 0;

                for (int ndata = 0; ndata < npts; ndata++)
                {
                    for (int nwave = 0; nwave <= nt; nwave++)
                    {
                        pGraph.W[nwave].A[ndata] = br.ReadDouble();
                    }
                }
                return npts;
            }
        }

        /// <summary>
        /// The file is read as 8-byte doubles, one row being x followed by the traces. Only periods
        /// that divide the value count are tried, and a period m is accepted when the values at 0,
        /// m, 2m and onward rise by a steady step within 0.1%. For example, x = 0, 1, 2 with 3
        /// traces gives m = 4.
        /// </summary>
        public int CountTraceNumberB(string filename)
        {
            bool found = false;
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            int numberOfDoubles = (int)br.BaseStream.Length / 8;
            int half = numberOfDoubles / 2;
            int m = 2;

            // look for a period m at which the first value grows by a steady step
            if (2 < half)
            {
                for (; m < half; m++)
                {
                    if (numberOfDoubles % m != 0)
                        continue;

                    br.BaseStream.Position = 0;
                    double firstVal = br.ReadDouble();

                    br.BaseStream.Position = m * 8L;
                    double delta = br.ReadDouble() - firstVal;

                    // A zero step would make the relative test divide by zero, and a constant
                    // column cannot be the x axis.
                    if (delta == 0)
                        continue;

                    int cnt = 2;
                    int seek = m + m;
                    br.BaseStream.Position = seek * 8L;
                    double step = (br.ReadDouble() - firstVal) * 0.5;

                    while (!(Math.Abs((step - delta) / delta) > 0.001))
                    {
                        cnt++;
                        seek += m;
                        // A run of 30 matching steps, or reaching the end of the file, is taken as
                        // proof.
                        if (seek >= numberOfDoubles || cnt > 30)
                        {
                            found = true;
                            break;
                        }
                        br.BaseStream.Position = seek * 8L;
                        step = (br.ReadDouble() - firstVal) / cnt;
                    }

                    if (found)
                        break;
                }
            }

            br.Close();
            fs.Close();

            // the period holds the x value followed by the traces
            int nTrace = m - 1;

            if (!found)
            {
                inputdialog dlg = new inputdialog("Input No. of traces:");
                dlg.ShowDialog();
                if (dlg.ResultOK)
                {
                    nTrace = dlg.n;
                }
                else return 0;
            }
            return nTrace;
        }

        /// <summary>
        /// Counts whitespace-separated tokens on the first line, minus one for the x column. For
        /// example, "0.1 2 3" gives 2 traces, and a blank line or an empty file gives 0.
        /// </summary>
        public int CountTraceNumberT(string filename)
        {
            StreamReader sr = new StreamReader(filename);
            string firstline = sr.ReadLine() ?? "";
            sr.Close();
            int n = 0;
            bool space = true;
            int k;
            for (k = 0; k < firstline.Length; k++)
            {
                if (Char.IsWhiteSpace(firstline, k))
                {
                    if (space == false) space = true;
                }
                else
                {
                    if (space)
                    {
                        space = false;
                        n++;
                    }
                }
            }
            n--;
            if (n < 0) n = 0;
            return n;

        }

        protected virtual void Dispose(bool disposing) { }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


    }
}
