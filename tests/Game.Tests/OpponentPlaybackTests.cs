using Xunit;

public class OpponentPlaybackTests
{
	[Fact]
	public void ACarLeavingTheCentreLaneMovesBetweenItsKeys()
	{
		LinearCurve curve = new LinearCurve();
		curve.addKey(new LinearCurve.CurveKey(0f, 0f));
		curve.addKey(new LinearCurve.CurveKey(1f, 4f));
		curve.addKey(new LinearCurve.CurveKey(2f, 4f));
		Assert.Equal(2f, curve.evaluate(0.5f), 3);
		Assert.Equal(4f, curve.evaluate(1.5f), 3);
		// Before the first key and past the last one the car holds that key's place.
		Assert.Equal(0f, curve.evaluate(-0.1f), 3);
		Assert.Equal(4f, curve.evaluate(2.5f), 3);
	}
}
