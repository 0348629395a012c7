/*
 * An integer X and Y position of a pin on the world map.
 */
namespace DataModel{
	public interface IWorldMapPin {

		int PinX { get; }
		int PinY { get; }
	}
}
