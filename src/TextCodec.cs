/// <summary>
/// Placeholder for the program's string decoder: the program's strings stay hidden,
/// so each one is returned as it is written.
/// </summary>
internal static class TextCodec {
    public static string Decode(string text) {
        return text;
    }
}
