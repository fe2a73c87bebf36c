/// <summary>What CivilianRegister's spawner culling keeps for each spawner's sphere: the spawner it stands for.</summary>
public class SpawnBoundingSphere
{
	public CivilianSpawner associatedSpawner;
}
