/*
 * Gives read and write access to a LifeTimeEnum lifetime value.
 */
namespace Daughters
{
	public interface ILifeTimed
	{
		LifeTimeEnum LifeTime { get; set; }
	}
}
