/*
 * Extends ILifeTimed with a float TickStart that can be read and set.
 */
namespace Daughters
{
	public interface ILifeTimedConsumer
		: ILifeTimed
	{
		float TickStart { get; set; }
	}
}
