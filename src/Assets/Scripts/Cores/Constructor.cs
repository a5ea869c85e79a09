/*
 * Delegate that takes one object argument and returns an object.
 */
namespace Assets.Scripts.Cores
{
	public delegate object Constructor(object obj);
}
