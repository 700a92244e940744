namespace BaPK
{
    /// <summary>
    /// A board slot: x is the row, y the column.
    /// </summary>
    public class BPoint
    {
        public int x;
        public int y;

        public BPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
