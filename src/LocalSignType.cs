/// <summary>
/// Two sign types, Z and I, with explicit values 1 and 2.
/// </summary>
public enum LocalSignType {
    Z = 1,
    I = 2
}
