/*
 * Tests the math helpers: the spiral grid iterator, the weighted random selector, the counting
 * occupation map and the bit occupation map. The cases include areas that run past the map edge,
 * empty grids and resizing.
 */
using System.Linq;
using MathHelpers;
using Xunit;

namespace Game.Tests
{
    public class MathHelpersTests
    {
        [Theory]
        [InlineData(3, 3)]
        [InlineData(4, 2)]
        public void SpiralYieldsEveryCellOnceStartingAtTheCentre(int x, int y)
        {
            // Cells are offsets from the centre: the first is (0,0), and a 4 by 2 grid spans 3 in
            // x and 1 in y.
            var cells = Spiral2DIterator.Iterate(x, y).Select(r => (r.x, r.y)).ToList();

            Assert.Equal(x * y, cells.Count);
            Assert.Equal(x * y, cells.Distinct().Count());
            Assert.Equal((0, 0), cells[0]);
            Assert.Equal(x - 1, cells.Max(c => c.x) - cells.Min(c => c.x));
            Assert.Equal(y - 1, cells.Max(c => c.y) - cells.Min(c => c.y));
        }

        [Fact]
        public void SpiralOfAnEmptyGridYieldsNothing()
        {
            Assert.Empty(Spiral2DIterator.Iterate(0, 5));
        }

        [Fact]
        public void RandomSelectorPicksByWeightAndNeverAZeroWeight()
        {
            // A fixed seed keeps the counts the same on every run.
            UnityEngine.Random.InitState(7);
            var counts = new int[3];
            for (int i = 0; i < 3000; i++)
                counts[RandomSelector.SelectFrom(1f, 0f, 3f)]++;

            Assert.Equal(0, counts[1]);
            // Weights 1 and 3 give a ratio near 3; the range allows from 2 to 4 times the first
            // count.
            Assert.InRange(counts[2], 2 * counts[0], 4 * counts[0]);
            Assert.Equal(-1, RandomSelector.SelectFrom());
            Assert.Equal(-1, RandomSelector.SelectFrom(null));
        }

        [Fact]
        public void OccupationMapStacksAreasAndClipsThemToTheMap()
        {
            var map = new OccupationMap(4, 4);
            map.Add(0, 0, 2, 2);
            // The second area runs past the 4 by 4 map and is clipped. Cell (1,1) lies in both
            // areas, so its count, and the map's maximum, is 2.
            map.Add(1, 1, 5, 5);

            Assert.Equal(2, map.MaxOccupied(0, 0, 4, 4));
            Assert.True(map.IsOccupied(1, 1, 1, 1, 1));
            map.Remove(0, 0, 2, 2);
            Assert.Equal(1, map.MaxOccupied(0, 0, 4, 4));
            Assert.False(map.IsOccupied(0, 0, 1, 1));

            // After the resize, the remaining area's count at (1,1) is still there.
            map.Resize(2, 6);
            Assert.True(map.IsOccupied(1, 1, 1, 1));
            Assert.False(new OccupationMap(0, 3).IsOccupied(0, 0, 1, 1));
        }

        [Fact]
        public void OccupationBitMapSetsClippedAreasAndKeepsThemOnResize()
        {
            var map = new OccupationBitMap(3, 2);
            map.Set(2, 1, 4, 4, true);

            Assert.True(map.IsOccupied(2, 1, 1, 1));
            Assert.False(map.IsOccupied(0, 0, 2, 2));
            // Resize returns true when the size changes and false when it is already 5 by 3.
            Assert.True(map.Resize(5, 3));
            Assert.True(map.IsOccupied(2, 1, 1, 1));
            Assert.False(map.IsOccupied(3, 1, 2, 2));
            Assert.False(map.Resize(5, 3));
        }
    }
}
