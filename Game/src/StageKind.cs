/// <summary>Kind of a stage button (the stage record's Type); 0 is a plain stage.</summary>
public enum StageKind : byte
{
    STARTERBATTLE = 1,
    GETTREASURE = 2,
    COOPERATION = 3,
}
