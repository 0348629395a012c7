/// <summary>
/// Asks the pre-data model to create an account; isDone turns true once its callback raises count
/// to one.
/// </summary>
public class CreateAccountPreloadCommand : ILoadingIndicatorCommand
{
	private int required = 1;

	private int count;

	public bool isDone
	{
		get
		{
			return this.required == this.count;
		}
	}

	public void Process()
	{
		Model.Instance.PreDataModel.CreateAccount(delegate
		{
			this.count++;
		}
		);
	}
}
