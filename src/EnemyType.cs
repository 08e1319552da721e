/// <summary>
/// The two kinds of alien. Enemy picks spawn, crumble and explosion sounds by it, and the big kind
/// chases the player.
/// </summary>
public enum EnemyType
{
    SmolFrensMedFren,
    BigBoiWithTheFatAss
}
