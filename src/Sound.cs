/// <summary>
/// Sound setting enums: multi-position modes and their labels, load or unload preparation, the
/// scope of an RTPC value, and a four-state transition A, Forward, Reverse, B.
/// </summary>
public enum MultiPositionType
{
	MultiPositionType_SingleSource = 0,
	MultiPositionType_MultiSources,
	MultiPositionType_MultiDirections
};

public enum MultiPositionTypeLabel
{
	Simple_Mode = 0,
	Large_Mode,
	MultiPosition_Mode
};

public enum PreparationType
{
	Preparation_Load = 0,
	Preparation_Unload
};

public enum RTPCValue_type
{
	RTPCValue_Default = 0,
	RTPCValue_Global,
	RTPCValue_GameObject,
	RTPCValue_Unavailable
};

public enum TransitionState
{
	A,
	Forward,
	Reverse,
	B
};
