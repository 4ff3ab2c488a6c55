/*
 * Lists the cells of an X by Y grid centred on (0, 0), ring by ring outward from the centre, by
 * walking a square spiral. The walk runs for max(X, Y) squared steps, which covers a square of
 * that side. It yields only the steps that fall inside the grid, and a non-positive size yields
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace MathHelpers
{
	public static class Spiral2DIterator
	{
		public struct Result
		{
			public int x;
			public int y;
            public Result(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
		}
		public static IEnumerable<Result> Iterate(int X, int Y)
        {
            if (X > 0 && Y > 0)
            {
                int x = 0;
                int y = 0;
                int dx = 0;
                int dy = -1;
                int mx = Math.Max(X, Y);
                int max = mx * mx;
                // For even sizes the negative side is one shorter, as the walk turns; e.g. X=4 gives
                // x from -1 to 2.
                int maxX = X / 2;
                int maxY = Y / 2;
                int minX = -X / 2 + (X + 1) % 2;
                int minY = -Y / 2 + (Y + 1) % 2;
                for (int i = 0; i < max; i++)
                {
                    if ((minX <= x) && (x <= maxX) && (minY <= y) && (y <= maxY))
                        yield return new Result(x, y);

                    // Turns at each corner of the spiral. For 3x3 the order is (0,0), (1,0),
                    // (1,1), (0,1), (-1,1), (-1,0), (-1,-1), (0,-1), (1,-1).
                    if ((x == y) || ((x < 0) && (x == -y)) || ((x > 0) && (x == 1 - y)))
                    {
                        var tmp = dx;
                        dx = -dy;
                        dy = tmp;
                    }
                    x += dx;
                    y += dy;
                }
            }
        }
	}
}
