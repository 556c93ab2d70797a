/// <summary>A member's duty in a legion (UserLegion.Duty), highest first.</summary>
public enum LegionDuty
{
    Capital = 1,
    ViceCapital = 2,
    Consul = 3,
    Elder = 4,
    Member = 5,
}
