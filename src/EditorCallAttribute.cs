/// <summary>
/// Empty marker attribute with no members and default usage rules.
/// </summary>
internal class EditorCallAttribute : System.Attribute {
}
