/*
 * Keeps a grid of on/off cells in one BitArray, laid out row by row, so cell (x, y) sits at bit y
 * * sizeX + x. Callers mark or clear rectangles with Set and test them with IsOccupied. Both clip
 * the rectangle to the grid, so any part outside it is ignored. A non-positive size leaves the map
 * invalid, and every method then does nothing or answers false. Because this struct holds a
 * reference, copies share the same bits until one of them is resized.
 */
using System.Collections;

namespace MathHelpers
{
    using System;

    public struct OccupationBitMap
    {
        BitArray map;
        int sizeX_;
        int sizeY_;
        public OccupationBitMap(int sizeX, int sizeY)
        {
            sizeX_ = sizeX;
            sizeY_ = sizeY;

            // The requested sizes are still kept in the size fields even when the map is left null
            // here.
            if (sizeX <= 0 || sizeY <= 0)
                map = null;
            else
            {
                map = new BitArray(sizeX * sizeY);
            }
        }

        public bool valid
        {
            get
            {
                return map != null;
            }
        }

        public int sizeX
        {
            get
            {
                return sizeX_;
            }
        }

        public int sizeY
        {
            get
            {
                return sizeY_;
            }
        }

        public void Reset(bool value = false)
        {
            if (map == null)
                return;

            map.SetAll(value);
        }

        /// <summary>
        /// Returns false only when the size is unchanged. A non-positive size makes the map invalid
        /// with zero size and still returns true.
        /// </summary>
        public bool Resize(int sizeX, int sizeY)
        {
            if (sizeX > 0 && sizeY > 0)
            {
                if (sizeX != sizeX_ || sizeY != sizeY_)
                {
                    if (map != null)
                    {
                        // Cells in the overlap keep their value at the same (x, y). For example,
                        // growing 2x2 to 3x2 moves old bit 2, which is cell (0,1), to new bit 3.
                        var newMap = new BitArray(sizeX * sizeY);
                        int copySizeX = Math.Min(sizeX_, sizeX);
                        int copySizeY = Math.Min(sizeY_, sizeY);
                        for (int y = 0; y < copySizeY; y++)
                        {
                            for (int x = 0; x < copySizeX; x++)
                            {
                                newMap.Set(y * sizeX + x, map.Get(y * sizeX_ + x));
                            }
                        }
                        map = newMap;
                    }
                    else
                    {
                        // create new
                        map = new BitArray(sizeX * sizeY);
                    }

                    sizeX_ = sizeX;
                    sizeY_ = sizeY;
                }
                else
                {
                    // size not changed nothing to do
                    return false;
                }
            }
            else
            {
                map = null;
                sizeX_ = 0;
                sizeY_ = 0;
            }

            return true;
        }

        public void Set(int x, int y, int areaSizeX, int areaSizeY, bool value)
        {
            if (map != null && areaSizeX > 0 && areaSizeY > 0)
            {
                // Clipping example: on a 4x3 map, Set(2, 1, 5, 5, v) touches x 2..3 and y 1..2. A
                // rectangle fully outside the grid touches nothing.
                int minX = Math.Max(x, 0);
                int minY = Math.Max(y, 0);
                int maxX = Math.Min(x + areaSizeX, sizeX_);
                int maxY = Math.Min(y + areaSizeY, sizeY_);
                for (int j = minY; j < maxY; ++j)
                {
                    for (int i = minX; i < maxX; ++i)
                    {
                        map.Set(j * sizeX_ + i, value);
                    }
                }
            }
        }

        public bool IsOccupied(int x, int y, int areaSizeX, int areaSizeY)
        {
            if (map == null || areaSizeX <= 0 || areaSizeY <= 0)
                return false;

            int minX = Math.Max(x, 0);
            int minY = Math.Max(y, 0);
            int maxX = Math.Min(x + areaSizeX, sizeX_);
            int maxY = Math.Min(y + areaSizeY, sizeY_);

            for (int j = minY; j < maxY; ++j)
            {
                for (int i = minX; i < maxX; ++i)
                {
                    if (map.Get(j * sizeX_ + i))
                        return true;
                }
            }

            return false;
        }
    }
}
