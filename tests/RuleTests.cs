/*
 * Checks that AutoTimerGate sets hit only on the update that reaches its threshold in the set
 * direction, and that inn stays set afterwards.
 */
using Xunit;

public class TimerGateTests
{
	[Fact]
	public void GateHitsOnlyOnTheCrossingInItsDirection()
	{
		AutoTimerGate up = new AutoTimerGate();
		up.set(0.4f, 1);
		up.update(0.3f); Assert.False(up.hit);
		up.update(0.4f); Assert.True(up.hit); Assert.True(up.inn);
		up.update(0.5f); Assert.False(up.hit); Assert.True(up.inn);
		// Falling back below 0.4 gives no hit for an upward gate.
		up.update(0.3f); Assert.False(up.hit);

		AutoTimerGate down = new AutoTimerGate();
		down.set(0.5f, -1);
		down.update(0.6f); Assert.False(down.hit);
		down.update(0.45f); Assert.True(down.hit);
		down.update(0.7f); Assert.False(down.hit);
	}
}
