using System.Linq;
using UnityEngine;
using Xunit;

public class LineSmootherTests
{
    [Fact]
    public void KeepsEveryPointInOrderAndAddsSmoothPointsBetween()
    {
        Vector3[] points = { new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0) };
        Vector3[] smooth = LineSmoother.SmoothLine(points, 0.25f);

        // 1.41 between each pair: five segments, so four points added to each
        Assert.Equal(11, smooth.Length);
        // With five segments per pair, the given points fall at indices 0, 5 and 10.
        Assert.Equal(points, new[] { smooth[0], smooth[5], smooth[10] });
        Assert.True(smooth.Zip(smooth.Skip(1), (a, b) => b.x > a.x).All(x => x));
        // the curve rounds the corner: above the straight lines, the same on both sides
        Assert.True(smooth[2].y > smooth[2].x);
        // Indices 2 and 8 lie three steps either side of the peak at 5, so their heights mirror.
        Assert.Equal(smooth[2].y, smooth[8].y, 3);
    }
}
