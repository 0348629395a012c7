/*
 * Loading-indicator step that asks the player's civilization model to switch to the stored
 * civilization ID; isDone turns true once the completion callback has raised count to the single
 * required step.
 */
using Sisters;

public class ChangeCivilizationLoadingIndicatorCommand : ILoadingIndicatorCommand
{
	private int required = 1;

	private int count;

	private int targetCivID;

	public bool isDone
	{
		get
		{
			return this.required == this.count;
		}
	}

    public ChangeCivilizationLoadingIndicatorCommand(int civID)
    {
        targetCivID = civID;
    }

    public void Process()
    {
        Model.Instance.D.City.PlayerCivilization.ChangeCivilization(targetCivID, delegate
        {
            this.count++;
        });
    }
}
