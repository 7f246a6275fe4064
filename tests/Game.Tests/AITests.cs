/*
 * Checks AIPart.GetState on six fixed cases. Death stays, from idle the flag and the last number
 * pick attack or run, and a zero turns attack into idle but keeps patrol.
 */
using AI;
using Xunit;

public class AIPartTests
{
	[Fact]
	public void StateFollowsTargetDistance()
	{
		Assert.Equal(State.death, AIPart.GetState(State.death, true, 5, 1));
		Assert.Equal(State.attack, AIPart.GetState(State.idle, true, 5, 3));
		Assert.Equal(State.run, AIPart.GetState(State.idle, false, 5, 3));
		Assert.Equal(State.run, AIPart.GetState(State.idle, true, 5, 8));
		Assert.Equal(State.idle, AIPart.GetState(State.attack, true, 5, 0));
		Assert.Equal(State.patrol, AIPart.GetState(State.patrol, true, 5, 0));
	}
}
