/// <summary>
/// Pairs a description key with the requirements attached to one card ability.
/// </summary>
public class NewCardAbility {
    
    public string description;
    public NewCardRequirement[] requirements;

    public NewCardAbility(string description, NewCardRequirement[] requirements) {
        this.description = description;
        this.requirements = requirements;
    }
}
