/// <summary>
/// One alien's health and the damage it does to the base on arrival. Enemy sets all three in Start.
/// </summary>
[System.Serializable]
public class EnemyStats
{
    public float maxHealth;
    public float currentHealth;
    public float enemyDamage;
}
