/*
 * Two-way map between integer indices of fixed range, kept as two arrays sized by Capacity.
 */
namespace lannevik.Universal
{
    public class IndexIndexMapper
    {
        private int[] primary;
        private int[] secondary;

        public IndexIndexMapper(int Capacity)
        {
            primary = new int[Capacity];
            secondary = new int[Capacity];
        }
        /// <summary>
        /// Writes both directions: Add(3, 7) sets secondary[3] to 7 and primary[7] to 3. Both
        /// values must be below Capacity.
        /// </summary>
        public void Add(int Primary, int Secondary)
        {
            secondary[Primary] = Secondary;
            primary[Secondary] = Primary;
        }
        public int GetPrimary(int Secondary)
            => primary[Secondary];
        public int GetSecondary(int Primary)
            => secondary[Primary];
        public int this[int Primary]
        {
            get { return secondary[Primary]; }
            set 
            {
                secondary[Primary] = value;
                primary[value] = Primary;
            }
        }
        /// <summary>
        /// Reports the capacity, not the number of pairs added. Entries never set read as 0.
        /// </summary>
        public int Count => primary.Length;
    }
}
