/*
 * Static entry points that forward to MAPIGlobals. The overload with a flag only records the debug
 * mode and returns 0. The other fills the CHK fields and returns whatever
 * MAPIGlobals.MAPIInitialize(null) reports. MAPIUninitialize forwards directly.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace CalviNix
{
	public class MAPISystemUtilities
	{
		public static int MAPIInitialize(bool debugMode)
		{
			// This overload never calls MAPIGlobals.MAPIInitialize, so it sets only gDebugMode.
			MAPIGlobals.gDebugMode = debugMode;
			return 0;
		}

		public static unsafe int MAPIInitialize()
		{
			// All seventeen CHK fields are assigned before MAPIGlobals.MAPIInitialize(null) runs.
			MAPIGlobals.CHK_1 = 5461041;
			MAPIGlobals.CHK_2 = 5264212;
			MAPIGlobals.CHK_3 = 5195334;
			MAPIGlobals.CHK_4 = 5392197;
			MAPIGlobals.CHK_5 = 4280396;
			MAPIGlobals.CHK_6 = 4801356;
			MAPIGlobals.CHK_7 = 4277314;
			MAPIGlobals.CHK_8 = 5067589;
			MAPIGlobals.CHK_9 = 4674889;
			MAPIGlobals.CHK_10 = 4412755;
			MAPIGlobals.CHK_11 = 4801358;
			MAPIGlobals.CHK_12 = 4475975;
			MAPIGlobals.CHK_13 = 4346958;
			MAPIGlobals.CHK_14 = 4410966;
			MAPIGlobals.CHK_15 = 5063256;
			MAPIGlobals.CHK_16 = 4541772;
			MAPIGlobals.CHK_17 = 5653318;
			return MAPIGlobals.MAPIInitialize(null);
		}

		public static void MAPIUninitialize()
		{
			MAPIGlobals.MAPIUninitialize();
		}
	}
}
