/*
 * Parameterless constructor whose only step calls an external static helper.
 */
using System.Runtime.CompilerServices;
using CADDraw;

namespace CADDraw.MoBan
{
	internal partial class MuBanEditTool
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MuBanEditTool()
		{
			UBAmjXVw3IpB7VrXEZ.LSBoiGhTsd3MHTXDcu.anex3bszshUww();
		}
	}
}
