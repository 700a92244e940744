/// <summary>
/// One piece shape from the pieces XML: 4 rows of 5 slots, 1 where the piece has a cell.
/// </summary>
public class BMatrix
{
    private int[,] matrix;

    public BMatrix(int[,] matrix)
    {
        this.matrix = matrix;
    }

    public int[,] getMatrix()
    {
        return matrix;
    }
}
