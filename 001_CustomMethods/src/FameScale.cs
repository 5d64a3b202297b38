/*
 * Groups perks under an id and icon path; perks can only be appended, never read back from
 * outside.
 */
using System.Collections.Generic;

public class FameScale
{
    private List<Perk> perks;

    public FameScale(string id, string iconPath)
    {
        Id = id;
        Icon = iconPath;
        perks = new List<Perk>();
    }

    public string Id { get; set; }
    public string Icon { get; set; }

    public void AddPerk(Perk perk)
    {
        perks.Add(perk);
    }
}
