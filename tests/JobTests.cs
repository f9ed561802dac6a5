using UnityEngine;
using Xunit;

public class JobTests
{
	[Fact]
	public void LineIntersectRules()
	{
		var c = new playerCtrl();
		Assert.True(c.lineIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1)));
		Assert.True(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 1)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, -1), new Vector2(2, 1)));
	}
}
