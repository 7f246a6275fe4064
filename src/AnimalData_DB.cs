/// <summary>
/// One animal's balance row, filled from the animals XML file.
/// </summary>
public class AnimalData_DB 
{
    public int id { get; set; }

    public bool IsCanAttack { get; set; }
    /// <summary>
    /// Distance for random patrol
    /// </summary>
    public float PatrolDistance { get; set; }
    public float AttackRate { get; set; }

    public int DamageScore { get; set; }

    /// <summary>
    /// we will attack only if within AttackDistance
    /// </summary>
    public float AttackDistance { get; set; }

    public float AttackDistanceBonus { get; set; }

    public float ReactionDistance { get; set; }

    public float WalkSpeed { get; set; }



}
