/// <summary>
/// Uses the smoke respawn effect by overriding only the path that the base class loads.
/// </summary>
public class CharacterRespawnSmoke : CharacterRespawnTeleport
{
    protected override string Effect
    {
        get { return "Characters/Effects/RespawnSmoke"; }
    }
}
