/// <summary>
/// ルームへの参加方法
/// </summary>
internal enum JoinType
{
	/// <summary>
	/// Internal, so only code in this assembly can name a join type.
	/// </summary>
	CreateGame = 0,
	JoinGame = 1,
	JoinRandomGame = 2,
	JoinOrCreateOnDemand = 3,
}

/// <summary>
/// Rigidbodyの同期対象
/// </summary>
public enum OnSerializeRigidBody
{
	OnlyVelocity = 0,
	OnlyAngularVelocity = 1,
	All = 2,
}

/// <summary>
/// Transformの同期対象
/// </summary>
public enum OnSerializeTransform
{
	OnlyPosition = 0,
	OnlyRotation = 1,
	OnlyScale = 2,
	PositionAndRotation = 3,
	All = 4,
}

/// <summary>
/// オブジェクトの所有権の扱い
/// </summary>
public enum OwnershipOption
{
	/// <summary>
	/// Fixed keeps the creator as owner, while Takeover and Request let another player become
	/// owner.
	/// </summary>
	Fixed = 0,
	Takeover = 1,
	Request = 2,
}

/// <summary>
/// Photonのログ出力レベル
/// </summary>
public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2,
}

/// <summary>
/// 接続先サーバの種類
/// </summary>
public enum ServerConnection
{
	MasterServer = 0,
	GameServer = 1,
	NameServer = 2,
}

/// <summary>
/// ビューの同期方法
/// </summary>
public enum ViewSynchronization
{
	Off = 0,
	ReliableDeltaCompressed = 1,
	Unreliable = 2,
	/// <summary>
	/// Sends only when the observed values change.
	/// </summary>
	UnreliableOnChange = 3,
}
