/*
 * Declares four tangent modes as plain integer enum values.
 */
namespace CurveExtended
{
	public enum TangentMode
	{
		Editable = 0,
		Smooth = 1,
		Linear = 2,
		/// <summary>
		/// Bitwise OR of Linear and Smooth: 2 | 1 gives 3.
		/// </summary>
		Stepped = Linear | Smooth
	}
}
