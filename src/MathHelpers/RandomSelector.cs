using UnityEngine;

namespace MathHelpers
{
    /// <summary>
    /// Provides methods to select random element index
    /// </summary>
    public static class RandomSelector
    {
    	/// <summary>
        /// Gets random index based on element probabilities factors
    	/// </summary>
        /// <param name="probabilities">Probabilities factors</param>
        /// <returns>Random element index</returns>
        public static int SelectFrom(params float[] probabilities)
        {
            // Returns -1 for null, an empty array, or when the draw lands past every weight.
            if (probabilities != null) 
            {
                float total = 0f;
                foreach (var element in probabilities)
                {
                    total += element;
                }

                // Totals up to 1 draw from [0,1), so weights summing under 1 leave a chance of -1;
                // e.g. {0.2,0.3} gives -1 half the time.
                float rnd = total > 1 ? Random.Range(0, total) : Random.value;
                float cum = 0f;
                for (var i = 0; i < probabilities.Length; i++)
                {
                    // Zero or negative weights form empty ranges and are never selected.
                    if (rnd >= cum && rnd < cum + probabilities[i])
                        return i;
                    cum += probabilities[i];
                }
            }

            return -1;
        }
    }
}
