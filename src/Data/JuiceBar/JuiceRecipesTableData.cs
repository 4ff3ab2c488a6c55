using Data.PlayerProfile;

namespace Data.JuiceBar
{
    /// <summary>
    /// The ingredients of one juice; an unused slot is None.
    /// </summary>
    public class JuiceRecipesTableData
    {
        public ResourceType ingredient_1;
        public int ingredient_1_count;
        public ResourceType ingredient_2;
        public int ingredient_2_count;
        public ResourceType ingredient_3;
        public int ingredient_3_count;
        public ResourceType ingredient_4;
        public int ingredient_4_count;
    }
}
