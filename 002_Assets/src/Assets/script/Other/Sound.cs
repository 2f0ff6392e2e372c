/// <summary>
/// Sound-effect identifiers, with TAP first and so the default value.
/// </summary>
public enum Sound
{
    TAP,
    GOOD_FOOD,
    BAD_FOOD,
    GOOD_TASK,
    COMBO,
    PUK,
    GRAND_PUK,
    BOMB
}
