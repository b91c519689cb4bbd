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
			int num;
		 int num2 = nwaves;
			W= new Wave[num2];
			num = 0;
			if (0 < num2)
			{
do
				{
W[num]=new Wave();
W[num].A = new double[npts];
W[num].visible = true;
					num = num + 1;
				}while (num < nwaves);
			}
			XPStart = 0;
			Points = npts;
			return 0;
		}
public void FindMinMax()
		{
			double num;
		 int num2 = 0;
			if(0 < nwaves)
			{
do{
double num5;
				 double[] a = W[num2].A;
				// Reads a[0] without a check, so npts must be at least 1.
				num = a[0];
				double num3 = num;
int num4=1;
int num6 = npts;
				if(1<num6)
				{
					do
					{
						num5 = (double)a[num4];
						// Because of the else, a sample that raises the maximum is never compared
						// with the minimum. Data that only rises leaves aMin at a[0].
						if(num5 > num)
						{
							num = num5;
						}
						else if(num5 < num3)
						{
							num3 = num5;
						}
						num4 = num4 + 1;
					}
					while(num4 < num6);
				}
              W[num2].aMax = num;
				W[num2].aMin = num3;
				// Overall totals are seeded from index 1, not 0. Wave 0's range then only widens
				// them against values carried over from before.
				if(num2 ==1)
				{
					TheYMax = num;
					TheYMin = num3;
				}
				else
				{
					if(TheYMax<num)
					{
						TheYMax = num;
					}
					if(TheYMin>num3)
					{
						TheYMin = num3;
					}
				}
				num2 = num2 + 1;
} while                (num2 < nwaves);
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
			double num;
		 int num2;
			int num3 = XAxisNo;
			Wave[] w = W;
			double aMin = w[num3].aMin;
			XMin = aMin;
			aMin = w[num3].aMax;
			XMax = aMin;
			num = (double)aMin;
			findXRange(XMin, num);
			XOrigin = XMin;
			num2 = Points;
			if(num2 > 0)
			{
				num = (double)((XMax - XOrigin) / (double)num2);
			}
			else
			{
				num = (double)0;
			}
			XDelta = num;
			YMax = TheYMax;
			YMin = TheYMin;
		}
/// <summary>
/// Narrows XPStart..XPEnd to the first and last samples of the X wave that fall within [lower,
/// upper]. If none match, the window is left as it was.
/// </summary>
public void findXRange(double lower, double upper)
		{
			int num = 0;
			double num2;
		 int num3 = 0;
			int num4;
		 int num8;
			double[] a = W[XAxisNo].A;
			int num9 = 0;
			num4 = XPStart;
			num8 = XPEnd;
			if(num4 <= num8)
			{
				int num10 = num8;
				do
				{
					num2 =a[num4];
					if(num2 >= lower && num2 <= upper)
					{
						if(num9 == 0)
						{
							num3 = num4;
							num = num4;
							num9 = 1;
						}
						else
						{
							num = num4;
						}
					}
					num4 = num4 + 1;
				}
				while(num4 <= num10);
				if(num9 != 0)
				{
					// When only one sample matches, the window grows by one on each side where
					// possible, so it keeps at least two points.
					if(num3 == num)
					{
						if(num3 > 0)
						{
							num3 = num3 - 1;
						}
						if(num < npts - 1)
						{
							num = num + 1;
						}
					}
					XPStart = num3;
					XPEnd = num;
					Points = num - num3 + 1;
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
