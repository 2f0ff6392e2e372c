/// <summary>
/// Four food kinds, with NONE first and so the default value.
/// </summary>
public enum FoodType
{
    NONE,
    GOOD,
    BAD,
    UPDATE
}
