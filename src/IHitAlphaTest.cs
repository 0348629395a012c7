/// <summary>
/// 透過区域へのHitを受け取るためのインターフェース
/// </summary>
public interface IHitAlphaTest
{
	/// <summary>
	/// 透過区域にHitしたらコールされる関数
	/// </summary>
	void OnAlphaHit();
}
