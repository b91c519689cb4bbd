using System;

namespace gc { public class Wave: IDisposable{
/// <summary>
/// Holds one curve's samples in A together with their range, which CGraph.FindMinMax fills in.
/// </summary>
public int npts;
public double[] A;
public double aMax;
public double aMin;
public bool visible;
protected virtual void Dispose(bool disposing)
		{
		}
public void Dispose()
		{
		 Dispose(true);
			GC.SuppressFinalize(this);
		}
}}
