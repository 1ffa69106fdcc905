/// <summary>
/// Item filter choices, from All to the joint WearablesAndSchemas, valued 0 to 5.
/// </summary>
public enum FilterType
{
	All,
	Wearables,
	Cases,
	Consumables,
    Schemas,
    WearablesAndSchemas
}
