/// <summary>What kind of character a CharacterDetails describes; the int picks the VELVELOR_AGENTTYPE_ string.</summary>
public enum AgentType
{
    Player,
    bot,
    gangster
}
