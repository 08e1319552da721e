/// <summary>
/// The base's health. GameController sets both values in Awake and lowers or raises CurrentHealth.
/// </summary>
[System.Serializable]
public class SasparillaHealth
{
    public float MaxHealth;
    public float CurrentHealth;
}
