using System;
using de.norroTro.health.modular;

/// <summary>
/// Lists trust centers through the library. It plays the native side through the stand-in's NativeSide:
/// each argument after the first becomes a trust center of a native list, and the first argument becomes
/// that list's start filter.
/// </summary>
internal static unsafe class Program
{
	private static int Main(string[] a_Args)
	{
		try
		{
			// The wrapper comes first, so its load check runs before anything is asked of asHealthLogic.
			using (HealthTrustCenters trustCenters = new HealthTrustCenters(null))
			{
				trustCenters.m_ip2Wrapped = (I2HealthTrustCenters*)NativeSide.Collection(a_Args.Length > 0 ? a_Args[1..] : a_Args);
				trustCenters.m_EnumerationStartsWith = a_Args.Length > 0 ? (I2String*)NativeSide.Create(a_Args[0]) : null;
				foreach (HealthTrustCenter trustCenter in trustCenters)
				{
					Console.WriteLine(Module1.Text(trustCenter.m_ip2Wrapped));
					trustCenter.Dispose();
				}
				Module1.Release(trustCenters.m_EnumerationStartsWith);
			}
			return 0;
		}
		catch (HealthModularException e)
		{
			Console.Error.WriteLine(e.Message + " (" + e.HealthModularResult + ")");
			return 1;
		}
	}
}
