/// <summary>
/// Kind of paint on a car; Engine keeps one, and no value is read yet.
/// </summary>
public enum ColorType
{
}
