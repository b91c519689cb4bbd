using System;

namespace gc { public class CGraph: IDisposable{
/// <summary>
/// Holds a set of Wave curves. W[XAxisNo] serves as the X axis, and the X window is kept as sample
/// indices XPStart..XPEnd.
/// </summary>
public int ntraces;
public int nwaves;
public int npts;
public Wave[] W;
public int XAxisNo;
public string xLabel;
public string yLabel;
public int XPStart;
public int XPEnd;
public int Points;
public double XOrigin;
public double XDelta;
public double XMin;
public double XMax;
public double YMin;
public double YMax;
public double TheYMin;
public double TheYMax;
	public CGraph()
		{
			ntraces = 0;
			nwaves = 0;
			npts = 0;
		 string empty = "";
			xLabel=empty;
			yLabel=empty;
			W= null;
			XAxisNo = 0;
		}
		private void ReleaseWaves()
		{
			int num = 0;
			if (0 < nwaves)
			{
				Wave wave;
	do
				{
if(W[num].A!= null)
					{
						W[num].A = null;
					}
					wave = W[num];
					if (wave != null)
					{
						((IDisposable)wave).Dispose();
					}
					num = num + 1;
				}while (num < nwaves);
			}
			W = null;
		}
/// <summary>
/// Needs ntraces and npts above zero and returns -1 otherwise. It allocates nwaves arrays of npts
/// samples each, all visible, and resets the window to start at 0.
/// </summary>
public int MakeWaves()
		{
			if (ntraces <= 0)
			{
				return -1;
			}
			if (npts <= 0)
			{
				return -1;
			}
			W = new Wave[nwaves];
			int i = 0;
			if (0 < nwaves)
			{
do
				{
					W[i] = new Wave();
					W[i].A = new double[npts];
					W[i].visible = true;
					i++;
				}while (i < nwaves);
			}
			XPStart = 0;
			Points = npts;
			return 0;
		}
public void FindMinMax()
		{
			int n = 0;
			if(0 < nwaves)
			{
do{
				double[] a = W[n].A;
				// Reads a[0] without a check, so npts must be at least 1.
				double max = a[0];
				double min = max;
				int i = 1;
				if(1<npts)
				{
					do
					{
						double value = a[i];
						// Because of the else, a sample that raises the maximum is never compared
						// with the minimum. Data that only rises leaves aMin at a[0].
						if(value > max)
						{
							max = value;
						}
						else if(value < min)
						{
							min = value;
						}
						i++;
					}
					while(i < npts);
				}
				W[n].aMax = max;
				W[n].aMin = min;
				// Overall totals are seeded from index 1, not 0. Wave 0's range then only widens
				// them against values carried over from before.
				if(n ==1)
				{
					TheYMax = max;
					TheYMin = min;
				}
				else
				{
					if(TheYMax<max)
					{
						TheYMax = max;
					}
					if(TheYMin>min)
					{
						TheYMin = min;
					}
				}
				n++;
} while (n < nwaves);
			}
			YMax = TheYMax;
			YMin = TheYMin;
		}
/// <summary>
/// Shows the whole X range: the window covers every sample and XDelta is the span divided by
/// Points. For example, X from 0 to 10 over 100 points gives 0.1.
/// </summary>
public void FullGraph()
		{
			XPStart = 0;
			XPEnd = npts - 1;
			XMin = W[XAxisNo].aMin;
			XMax = W[XAxisNo].aMax;
			findXRange(XMin, XMax);
			XOrigin = XMin;
			if(Points > 0)
			{
				XDelta = (XMax - XOrigin) / Points;
			}
			else
			{
				XDelta = 0;
			}
			YMax = TheYMax;
			YMin = TheYMin;
		}
/// <summary>
/// Narrows XPStart..XPEnd to the first and last samples of the X wave that fall within [lower,
/// upper]. If none match, the window is left as it was.
/// </summary>
public void findXRange(double lower, double upper)
		{
			int first = 0;
			int last = 0;
			bool found = false;
			double[] a = W[XAxisNo].A;
			int i = XPStart;
			if(i <= XPEnd)
			{
				do
				{
					if(a[i] >= lower && a[i] <= upper)
					{
						if(!found)
						{
							first = i;
							last = i;
							found = true;
						}
						else
						{
							last = i;
						}
					}
					i++;
				}
				while(i <= XPEnd);
				if(found)
				{
					// When only one sample matches, the window grows by one on each side where
					// possible, so it keeps at least two points.
					if(first == last)
					{
						if(first > 0)
						{
							first--;
						}
						if(last < npts - 1)
						{
							last++;
						}
					}
					XPStart = first;
					XPEnd = last;
					Points = last - first + 1;
				}
			}
		}
	protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseWaves();
			}
		}
public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
