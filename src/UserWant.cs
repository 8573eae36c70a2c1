/// <summary>
/// A single-value enum (Game); velnetraTalkingData.SetUserEvent takes it as its first argument.
/// </summary>
public enum UserWant
{
    Game,
}
