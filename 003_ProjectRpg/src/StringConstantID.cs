/// <summary>
/// Numbers string constants: None is 0, and the two save keys are 1 and 2.
/// </summary>
public enum StringConstantID
{
    None = 0,
    SaveKeyAccountID = 1,
    SaveKeyAccountKey = 2
}
