/*
 * Contracting a segment of length 0.5 to rest length 0.4 moves each end 0.05 inward.
 */
using Xunit;

public class WaterTests
{
	[Fact]
	public void ContractMovesBothEndsByHalfTheLengthError()
	{
		VPoint a = new VPoint(0f, 0f), b = new VPoint(0.5f, 0f);
		new VSegment(a, b, 0.4f).Contract(1f);
		Assert.Equal(0.05f, a.x, 4);
		Assert.Equal(0.45f, b.x, 4);
	}
}
