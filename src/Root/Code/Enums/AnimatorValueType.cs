/// <summary>
/// Lists four kinds of value: Bool, Trigger, Float and Int.
/// </summary>
public enum AnimatorValueType { Bool, Trigger, Float, Int }
