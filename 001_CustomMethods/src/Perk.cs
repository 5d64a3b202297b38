/// <summary>
/// Holds a percent value and dialogue text, both settable after construction.
/// </summary>
public class Perk
{
    public Perk(int percent, string dialogue)
    {
        Percent = percent;
        Dialogue = dialogue;
    }

    public int Percent { get; set; }
    public string Dialogue { get; set; }
}
