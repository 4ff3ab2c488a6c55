/*
 * Counts, for each cell of a grid stored as int[x, y], how many placed rectangles cover it. Add
 * raises and Remove lowers the count over a rectangle, so overlapping placements stack. Each
 * Remove should match an earlier Add with the same rectangle. IsOccupied and MaxOccupied read
 * those counts, and every rectangle is clipped to the grid before use. A non-positive size leaves
 * the map invalid; the writers then do nothing, IsOccupied answers false and MaxOccupied answers
 * 0.
 */
using System;

namespace MathHelpers
{
	public struct OccupationMap
	{
	    int[,] map;

	    public OccupationMap(int sizeX, int sizeY)
	    {
	        if (sizeX <= 0 || sizeY <= 0)
	            map = null;
	        else
	        {
	            map = new int[sizeX, sizeY];
	        }
	    }

	    public bool valid {
	        get {
	            return map != null;
	        }
	    }

	    public void Reset()
	    {
	        if (map == null)
	            return;

	        int sizeX = map.GetLength(0);
	        int sizeY = map.GetLength(1);
	        for (int x = 0; x < sizeX; ++x)
	        {
	            for (int y = 0; y < sizeY; ++y)
	            {
	                map[x, y] = 0;
	            }
	        }
	    }

	    public void Resize(int sizeX, int sizeY)
	    {
	        if (sizeX <= 0 || sizeY <= 0)
	            map = null;
	        else
	        {
	            if (map != null)
	            {
	                var newMap = new int[sizeX, sizeY];
	                // Assume old map sizes are always > 0
	                int oldSizeY = map.GetLength(1);
	                int newSizeY = newMap.GetLength(1);
	                int copySizeY = Math.Min(oldSizeY, newSizeY);
	                int srcSizeX = map.GetLength(0);
	                int copySizeX = Math.Min(srcSizeX, newMap.GetLength(0));
	                // Array.Copy treats the 2D array as flat with y changing fastest, so column x
	                // starts at x * sizeY. Each copy moves the overlapping part of one column. For
	                // example, resizing 3x4 to 2x6 copies 4 counts from offset 0 to 0 and from
	                // offset 4 to 6.
	                for (int c = 0; c < copySizeX; ++c)
	                    Array.Copy(map, c * oldSizeY, newMap, c * newSizeY, copySizeY);

	                map = newMap;
	            }
	            else
	            {
	                map = new int[sizeX, sizeY];
	            }
	        }
	    }

	    public void Add(int x, int y, int sizeX, int sizeY)
	    {
	        if (map != null && sizeX > 0 && sizeY > 0)
	        {
	            int minX = Math.Max(x, 0);
	            int minY = Math.Max(y, 0);
	            int maxX = Math.Min(x + sizeX, map.GetLength(0));
	            int maxY = Math.Min(y + sizeY, map.GetLength(1));
	            for (int i = minX; i < maxX; ++i)
	            {
	                for (int j = minY; j < maxY; ++j)
	                {
	                    map[i, j] += 1;
	                }
	            }
	        }
	    }

	    public void Remove(int x, int y, int sizeX, int sizeY)
	    {
	        if (map != null && sizeX > 0 && sizeY > 0)
	        {
	            int minX = Math.Max(x, 0);
	            int minY = Math.Max(y, 0);
	            int maxX = Math.Min(x + sizeX, map.GetLength(0));
	            int maxY = Math.Min(y + sizeY, map.GetLength(1));
	            for (int i = minX; i < maxX; ++i)
	            {
	                for (int j = minY; j < maxY; ++j)
	                {
	                    // Counts are not floored, so a Remove without a matching Add leaves
	                    // negative values.
	                    map[i, j] -= 1;
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Answers true as soon as any covered cell's count exceeds limit. The default 0 means any
	    /// coverage at all, while a limit of 1 ignores cells covered only once.
	    /// </summary>
	    public bool IsOccupied(int x, int y, int sizeX, int sizeY, int limit = 0)
	    {
	        if (map == null || sizeX <= 0 || sizeY <= 0)
	            return false;

	        int minX = Math.Max(x, 0);
	        int minY = Math.Max(y, 0);
	        int maxX = Math.Min(x + sizeX, map.GetLength(0));
	        int maxY = Math.Min(y + sizeY, map.GetLength(1));

	        for (int i = minX; i < maxX; ++i)
	        {
	            for (int j = minY; j < maxY; ++j)
	            {
	                if (map[i,j] > limit)
	                    return true;
	            }
	        }        
	        return false;
	    }

	    public int MaxOccupied(int x, int y, int sizeX, int sizeY)
	    {
	        // Because the result starts at 0, it is never negative, and an empty or invalid area
	        // gives 0.
	        int result = 0;
	        if (map != null && sizeX > 0 && sizeY > 0)
	        {
	            int minX = Math.Max(x, 0);
	            int minY = Math.Max(y, 0);
	            int maxX = Math.Min(x + sizeX, map.GetLength(0));
	            int maxY = Math.Min(y + sizeY, map.GetLength(1));

	            for (int i = minX; i < maxX; ++i)
	            {
	                for (int j = minY; j < maxY; ++j)
	                {
	                    if (map[i,j].CompareTo(result) > 0)
	                    {
	                        result = map[i, j];
	                    }
	                }
	            }
	        }
	        return result;
	    }
	}
}
