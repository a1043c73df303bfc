public static class EaseCurves
{
	/// <summary>
	/// Quadratic ease in and out from start to end; value runs 0 to 1 (same formula as
	/// TestTurn.easeInOutQuad).
	/// </summary>
	public static float easeInOutQuad(float start, float end, float value)
	{
		value /= .5f;
		end -= start;
		if (value < 1) {
			return end * 0.5f * value * value + start;
		}
		value--;
		return -end * 0.5f * ((value) * (value - 2) - 1) + start;
	}
}
