/// <summary>
/// A character that is a placed object rather than a person, such as a turret or a destructible
/// device; it takes damage and dies like any character.
/// </summary>
public class ObjectCharacter : GameCharacter
{
}
