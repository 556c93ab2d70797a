/// <summary>A stage of a map; Type is the stage record's Type code (MapDataBase.StageData.Type).</summary>
public class StageItem
{
    public enum Type
    {
        Trunk = 1,
        Branch = 2,
        Boss = 3,
        Maze = 4,
        CoopMaze = 5,
    }
}
