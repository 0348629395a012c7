/// <summary>
/// Photonの同期データのシリアライズを受け取るためのインターフェースです。
/// </summary>
public interface IPunObservable
{
	/// <summary>
	/// The implementer writes to the stream or reads from it, depending on the stream's direction.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
