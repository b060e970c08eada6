/// <summary>
/// Abstract base with no members, which MazePassage and MazeWall both extend.
/// </summary>
public abstract class MazeCellEdge
{
}
