/// <summary>
/// Stateless MazeCellEdge subclass whose public parameterless constructor does nothing.
/// </summary>
public class MazeWall : MazeCellEdge
{
    public MazeWall() { }
}
