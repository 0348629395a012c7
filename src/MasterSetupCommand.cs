/// <summary>
/// A loading-indicator command that asks the model to prepare master data and reports done once the
/// callback has fired exactly one time.
/// </summary>
internal class MasterSetupCommand : ILoadingIndicatorCommand
{
	long count;
	long required = 1;
	public MasterSetupCommand()
	{
	}

	public bool isDone {
		get { return required == count; }
	}

	public void Process()
	{
		Model.Instance.PrepareMasterData(()=>{
			count++;
		});
	}
}
