/// <summary>
/// A skill row that fires projectiles; the indices are dfProjectileInfo rows to load with it.
/// </summary>
public interface ILoadProjectileInterface
{
	int[] GetProjectileIndex();
}
