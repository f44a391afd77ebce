/// <summary>
/// What the player's bad states forbid: card jobs that cannot be used, and the escape and trap
/// penalties.
/// </summary>
public class UnableActFlagStatus
{
    private GrantBadStatus _grantBadStatus;

    /// <summary>Percent taken off the escape chance (MoveProgress)</summary>
    public int _escape_probability_debuff = 0;

    /// <summary>Percent added to the trap chance (read by TrapProgress, which does not use it yet)</summary>
    public int _trap_probability_debuff = 0;

    public UnableActFlagStatus(GrantBadStatus grantBadStatus)
    {
        _grantBadStatus = grantBadStatus;
    }

    /// <summary>
    /// A blocked card is still spent, but the player only struggles against what blocks it
    /// (UseCardProgress). A job is blocked exactly when its struggle level is above 0, the rule
    /// the card menu uses for its struggle text: FIGHTER by an upper or full body restraint,
    /// THIEF by a lower body (or full body) restraint, WITCH by SILENT.
    /// </summary>
    public bool IsUseCard(Card.eCardJobType cardJobType)
    {
        return _grantBadStatus.CalculateStruggleLevel(cardJobType) == 0;
    }
}
