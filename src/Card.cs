/// <summary>
/// Holds a card's maker, index and name for one-line text display.
/// </summary>
internal class Card {
    public string Make;
    public int Index;
    public string Name;
    public override string ToString() {
        // Decoded separators go between the fields.
        return Make + TextCodec.Decode("q8k=") + Index + TextCodec.Decode("q8pp") + Name;
    }
}
